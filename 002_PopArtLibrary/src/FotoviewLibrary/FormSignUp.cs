/*
 * A fixed dialog for entering a name and a registration key, with a language selector that
 * relabels the dialog. SetLanguage fills the language list and sets the translated texts. It is
 * guarded by the updating flag because it changes the selected index itself. The register button
 * passes the trimmed name and key to Registration.CheckKey and reports a refused key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>The registration dialog; the stand-in licence check refuses every key, so the copy stays a trial.</summary>
	public class FormSignUp : Form
	{
		StaticVariables staticVariables;
		/// <summary>A value of global::Language.</summary>
		public int language;
		/// <summary>
		/// This is true while SetLanguage rebuilds the list, so the SelectedIndexChanged that the
		/// rebuild causes is ignored.
		/// </summary>
		bool updating;

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblNotice;
		private System.Windows.Forms.ComboBox cmbLanguage;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblKey;
		private System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormSignUp(StaticVariables staticVariables)
		{
			this.staticVariables = staticVariables;
			language = staticVariables.language;
			InitializeComponent();

			new SortTabIndex().Sort(this);
			lblTitle.Text = staticVariables.settings.NAME_VERSION;
			Utility.GetIcon(staticVariables, this, EffectType.et_RegisterKey);
			// The language texts are set last, once the designer controls exist.
			SetLanguage();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblNotice = new System.Windows.Forms.Label();
			this.cmbLanguage = new System.Windows.Forms.ComboBox();
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblKey = new System.Windows.Forms.Label();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.btnRegister = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 12F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(12, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(256, 24);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbLanguage
			// 
			this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLanguage.Location = new System.Drawing.Point(276, 14);
			this.cmbLanguage.Name = "cmbLanguage";
			this.cmbLanguage.Size = new System.Drawing.Size(120, 21);
			this.cmbLanguage.TabIndex = 1;
			this.cmbLanguage.SelectedIndexChanged += new System.EventHandler(this.cmbLanguage_SelectedIndexChanged);
			// 
			// lblNotice
			// 
			this.lblNotice.Location = new System.Drawing.Point(12, 44);
			this.lblNotice.Name = "lblNotice";
			this.lblNotice.Size = new System.Drawing.Size(384, 64);
			this.lblNotice.TabIndex = 2;
			this.lblNotice.Text = "This is a trial version. Saved and printed photos carry a watermark.";
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(12, 119);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(80, 20);
			this.lblName.TabIndex = 3;
			this.lblName.Text = "Name";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(100, 116);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(296, 20);
			this.txtName.TabIndex = 4;
			// 
			// lblKey
			// 
			this.lblKey.Location = new System.Drawing.Point(12, 147);
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new System.Drawing.Size(80, 20);
			this.lblKey.TabIndex = 5;
			this.lblKey.Text = "Key";
			// 
			// txtKey
			// 
			this.txtKey.Location = new System.Drawing.Point(100, 144);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new System.Drawing.Size(296, 20);
			this.txtKey.TabIndex = 6;
			// 
			// btnRegister
			// 
			this.btnRegister.Location = new System.Drawing.Point(208, 180);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.Size = new System.Drawing.Size(92, 23);
			this.btnRegister.TabIndex = 7;
			this.btnRegister.Text = "Enter Key";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(308, 180);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			// 
			// FormSignUp
			// 
			this.AcceptButton = this.btnRegister;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(408, 216);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnRegister);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.lblKey);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblNotice);
			this.Controls.Add(this.cmbLanguage);
			this.Controls.Add(this.lblTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSignUp";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Enter Key";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		void SetLanguage()
		{
			updating = true;
			// The list position is taken as the language value, so this order has to match the
			// language numbering: index 2 is stored as language 2.
			EffectType[] names = { EffectType.et_English, EffectType.et_French, EffectType.et_German, EffectType.et_Spanish, EffectType.et_Italian, EffectType.et_Portuguese, EffectType.et_Dutch };
			// Clearing and refilling shows the language names in the newly chosen language.
			cmbLanguage.Items.Clear();
			foreach (EffectType name in names)
			{
				cmbLanguage.Items.Add(LP.Name(language, name));
			}
			// Clamping keeps an out-of-range language from throwing: a value of 9 selects the last
			// entry, index 6.
			cmbLanguage.SelectedIndex = Utility.Clamp(language, 0, names.Length - 1);

			Text = LP.Name(language, EffectType.et_RegisterKey);
			btnRegister.Text = LP.Name(language, EffectType.et_RegisterKey);
			btnCancel.Text = LP.Text(language, LanguageItem.Cancel);
			// The flag is reset only after every text is set, so the changes made above never
			// re-enter this method.
			updating = false;
		}

		private void cmbLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (updating)
			{
				return;
			}
			try
			{
				// The chosen index becomes the language of this dialog only;
				// staticVariables.language is not changed here.
				language = cmbLanguage.SelectedIndex;
				SetLanguage();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>The licence check refuses every key; nothing is stored.</summary>
		private void btnRegister_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Name and key are trimmed, so spaces pasted around them do not reach the check.
				if (!new Registration().CheckKey(txtName.Text.Trim(), txtKey.Text.Trim()))
				{
					MyMsgBox.ErrorBox(this, "The key is not valid.", staticVariables);
					// After a refused key, the key box gets focus with its text selected, so
					// typing replaces it.
					txtKey.Focus();
					txtKey.SelectAll();
				}
			}
			catch (Exception ex)
			{
				// Any exception from the check goes to the developer error box, and the dialog
				// stays open.
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}
	}
}
