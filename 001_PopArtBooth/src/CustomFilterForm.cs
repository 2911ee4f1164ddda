/*
 * Shows a picture through a filter in a Preview control, with OK and Cancel below it, and serves
 * as the base of the preview-only effect dialogs. The protected constructor stores the shared
 * settings, a help callback, the effect type and two switches; the public one passes the main
 * form's settings and the custom filter type with both switches off. A caller runs Init, then sets
 * Filter and Image; Init comes first because the Filter setter names the window in the language
 * Init reads. When applyOnOK is on, OK runs the filter at full quality over the given picture and
 * keeps the output for Result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>Preview dialog of the custom filter; the other preview-only effect dialogs derive from it.</summary>
	public class CustomFilterForm : Form
	{
		/// <summary>
		/// Stays -1 until Init runs; a Filter set before Init looks up the window title with -1.
		/// </summary>
		int language = -1;
		StaticVariables staticVariables;
		HelpDelegate helpDelegate;
		/// <summary>
		/// Picks the icon, the title and the help topic; with effectOfFilter the Filter setter
		/// replaces it with the filter's own type.
		/// </summary>
		EffectType effectType;
		/// <summary>Shared by several effects: name and help come from the filter.</summary>
		bool effectOfFilter;
		/// <summary>OK makes the filtered picture (Result).</summary>
		bool applyOnOK;
		IFilter filter;
		Bitmap orgImg;
		/// <summary>
		/// Same bitmap as orgImg until OK makes a filtered copy.
		/// </summary>
		Bitmap dstImg;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private FotoviewLibrary.Preview preview;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CustomFilterForm()
			: this(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp), EffectType.CustomFilter, false, false)
		{
		}

		protected CustomFilterForm(StaticVariables staticVariables, HelpDelegate helpDelegate, EffectType effectType, bool effectOfFilter, bool applyOnOK)
		{
			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;
			this.effectType = effectType;
			this.effectOfFilter = effectOfFilter;
			this.applyOnOK = applyOnOK;

			InitializeComponent();

			new SortTabIndex().Sort(this);

			Utility.GetIcon(staticVariables, this, effectType);
			Utility.SetWindowSize(this, 700, 600);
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
			this.panel1 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.preview = new FotoviewLibrary.Preview();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(184, 40);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(96, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(8, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 526);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 40);
			this.panel2.TabIndex = 1;
			// 
			// preview
			// 
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(692, 526);
			this.preview.TabIndex = 0;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			// 
			// CustomFilterForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Name = this.GetType().Name;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = this.GetType().Name;
			this.Load += new System.EventHandler(this.CustomFilterForm_Load);
			this.Resize += new System.EventHandler(this.CustomFilterForm_Resize);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public void Init()
		{
			Init(staticVariables, helpDelegate);
		}

		public void Init(StaticVariables staticVariables, HelpDelegate helpDelegate)
		{
			this.helpDelegate = helpDelegate;
			// The language comes from the settings passed in; the stored staticVariables field is
			// left as the constructor set it.
			language = staticVariables.language;

			cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
			preview.Init(staticVariables);
			if (!effectOfFilter)
				Text = LP.Name(language, effectType);
		}

		public IFilter Filter
		{
			set
			{
				if (effectOfFilter)
				{
					Text = value.Name(language);
					effectType = value.GetEffectType();
				}
				filter = value;
				preview.Filter = filter;
				preview.RefreshFilter();
			}
		}

		public Bitmap Image
		{
			set
			{
				orgImg = dstImg = value;
				preview.Image = value;
			}
		}

		/// <summary>Made when OK is pressed with applyOnOK; until then the unchanged picture.</summary>
		protected Bitmap Result
		{
			get { return dstImg; }
		}

		private void ResizeForm()
		{
			if (WindowState == FormWindowState.Minimized)
				return;
			panel1.Left = (panel2.Width - panel1.Width) / 2;
		}

		private void CustomFilterForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void CustomFilterForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			if (!applyOnOK)
				return;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// At full quality from the picture the dialog was given.
				filter.IsPreview(false);
				// On failure dstImg keeps its old value, the given picture, and the button's
				// DialogResult still closes the dialog with OK.
				dstImg = filter.Apply(orgImg);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			// Outside the catch, so the cursor is restored after an error too.
			this.Cursor = Cursors.Default;
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			helpDelegate(effectType);
		}
	}
}
