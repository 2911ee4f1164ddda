/*
 * A fixed dialog that shows the program's name and version, a status line and a button that
 * reports system details. The same window serves as the start-up splash screen: its Loading
 * property replaces the status text while the program loads. The constructor needs staticVariables
 * for the version text, the language of the title and the message boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>The about box; while the program starts, the splash screen.</summary>
	public class FormAbout : Form
	{
		StaticVariables staticVariables;

		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblLoading;
		public System.Windows.Forms.Button btnOK;
		public System.Windows.Forms.Button btnSystemInfo;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormAbout(StaticVariables staticVariables)
		{
			this.staticVariables = staticVariables;
			InitializeComponent();

			// The designer leaves the name label empty; it is filled here, after
			// InitializeComponent has created it.
			lblName.Text = staticVariables.settings.NAME_VERSION;
			Text = LP.Name(staticVariables.language, EffectType.et_About);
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
			this.lblName = new System.Windows.Forms.Label();
			this.lblLoading = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnSystemInfo = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 14F, System.Drawing.FontStyle.Bold);
			this.lblName.Location = new System.Drawing.Point(16, 24);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(328, 32);
			this.lblName.TabIndex = 0;
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblLoading
			// 
			this.lblLoading.Location = new System.Drawing.Point(16, 72);
			this.lblLoading.Name = "lblLoading";
			this.lblLoading.Size = new System.Drawing.Size(328, 20);
			this.lblLoading.TabIndex = 1;
			this.lblLoading.Text = "Loading...";
			this.lblLoading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(264, 112);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			// 
			// btnSystemInfo
			// 
			this.btnSystemInfo.Location = new System.Drawing.Point(16, 112);
			this.btnSystemInfo.Name = "btnSystemInfo";
			this.btnSystemInfo.Size = new System.Drawing.Size(104, 23);
			this.btnSystemInfo.TabIndex = 2;
			this.btnSystemInfo.Text = "System Info...";
			this.btnSystemInfo.Click += new System.EventHandler(this.btnSystemInfo_Click);
			// 
			// FormAbout
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(360, 152);
			this.Controls.Add(this.btnSystemInfo);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblLoading);
			this.Controls.Add(this.lblName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAbout";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			this.ResumeLayout(false);
		}
		#endregion

		public string Loading
		{
			// Write-only; each set replaces the whole status line.
			set { lblLoading.Text = value; }
		}

		private void btnSystemInfo_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Mono is recognised by its Mono.Runtime type, and any other runtime is reported
				// as .NET Framework. The screen size is that of the primary screen only.
				string text = staticVariables.settings.NAME_VERSION + Environment.NewLine
					+ Environment.OSVersion.ToString() + Environment.NewLine
					+ (Type.GetType("Mono.Runtime") != null ? "Mono" : ".NET Framework") + " " + Environment.Version.ToString()
					+ (Environment.Is64BitProcess ? " (64 bit)" : " (32 bit)") + Environment.NewLine
					+ Environment.ProcessorCount.ToString() + " CPU" + Environment.NewLine
					+ Screen.PrimaryScreen.Bounds.Width.ToString() + " x " + Screen.PrimaryScreen.Bounds.Height.ToString();
				MyMsgBox.InfoBox(this, text, staticVariables);
			}
			catch (Exception ex)
			{
				// A failure while gathering or showing the details goes to the developer error box
				// instead of escaping the click handler.
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}
	}
}
