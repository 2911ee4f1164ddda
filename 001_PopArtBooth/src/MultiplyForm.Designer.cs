namespace PopArtBooth
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class MultiplyForm : Form
    {
        public CheckBox chkAll;
        private PictureBox picAll;
        public ComboBox listH;
        public ComboBox listW;
        private Label lblWidth;
        private Label lblHeight;
        private Button helpButton;
        private Button cancelButton;
        private Button okButton;
        private Container components;
        private int language = -1;

        public void Init()
        {
            this.language = FormMain.staticVariables.language;
            this.lblWidth.Text = FotoviewLibrary.LP.Text(this.language, FotoviewLibrary.LanguageItem.Width);
            this.lblHeight.Text = FotoviewLibrary.LP.Text(this.language, FotoviewLibrary.LanguageItem.Height);
            this.helpButton.Text = FotoviewLibrary.LP.Text(this.language, FotoviewLibrary.LanguageItem.Help);
            this.cancelButton.Text = FotoviewLibrary.LP.Text(this.language, FotoviewLibrary.LanguageItem.Cancel);
            this.Text = FotoviewLibrary.LP.Name(this.language, FotoviewLibrary.EffectType.tileImage);
            FotoviewLibrary.Utility.GetIcon(FormMain.staticVariables, this, FotoviewLibrary.EffectType.tileImage);
        }

        public MultiplyForm()
        {
            this.InitializeComponent();
            new FotoviewLibrary.SortTabIndex().Sort(this);
            this.listW.SelectedIndex = 1;
            this.listH.SelectedIndex = 1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MultiplyForm));
            this.chkAll = new CheckBox();
            this.picAll = new PictureBox();
            this.listH = new ComboBox();
            this.listW = new ComboBox();
            this.lblWidth = new Label();
            this.lblHeight = new Label();
            this.helpButton = new Button();
            this.cancelButton = new Button();
            this.okButton = new Button();
            ((ISupportInitialize) this.picAll).BeginInit();
            this.SuspendLayout();
            this.chkAll.FlatStyle = FlatStyle.Standard;
            this.chkAll.Location = new Point(160, 0x4c);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new Size(0x10, 20);
            this.chkAll.TabIndex = 0x3d;
            this.picAll.Cursor = Cursors.Hand;
            this.picAll.Image = (Image) resources.GetObject("picAll.Image");
            this.picAll.Location = new Point(180, 60);
            this.picAll.Name = "picAll";
            this.picAll.Size = new Size(50, 50);
            this.picAll.SizeMode = PictureBoxSizeMode.AutoSize;
            this.picAll.TabIndex = 60;
            this.picAll.TabStop = false;
            this.picAll.Click += new EventHandler(this.picAll_Click);
            this.listH.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listH.Items.AddRange(new object[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15", "16", "17", "18", "19", "20" });
            this.listH.Location = new Point(0x54, 0x58);
            this.listH.Name = "listH";
            this.listH.Size = new Size(0x30, 0x15);
            this.listH.TabIndex = 30;
            this.listW.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listW.Items.AddRange(new object[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15", "16", "17", "18", "19", "20" });
            this.listW.Location = new Point(0x54, 60);
            this.listW.Name = "listW";
            this.listW.Size = new Size(0x30, 0x15);
            this.listW.TabIndex = 0x1b;
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new Point(0x18, 0x40);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new Size(0x23, 13);
            this.lblWidth.TabIndex = 9;
            this.lblWidth.Text = "Width";
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new Point(0x18, 0x5c);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new Size(0x26, 13);
            this.lblHeight.TabIndex = 10;
            this.lblHeight.Text = "Height";
            this.helpButton.FlatStyle = FlatStyle.Standard;
            this.helpButton.ForeColor = SystemColors.ControlText;
            this.helpButton.Location = new Point(0xac, 0xac);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new Size(0x4b, 0x17);
            this.helpButton.TabIndex = 0x40;
            this.helpButton.Text = "Help";
            this.helpButton.Click += new EventHandler(this.helpButton_Click);
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.FlatStyle = FlatStyle.Standard;
            this.cancelButton.ForeColor = SystemColors.ControlText;
            this.cancelButton.Location = new Point(0x5c, 0xac);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(0x4b, 0x17);
            this.cancelButton.TabIndex = 0x3f;
            this.cancelButton.Text = "Cancel";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.FlatStyle = FlatStyle.Standard;
            this.okButton.ForeColor = SystemColors.ControlText;
            this.okButton.Location = new Point(12, 0xac);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(0x4b, 0x17);
            this.okButton.TabIndex = 0x3e;
            this.okButton.Text = "OK";
            base.AutoScaleBaseSize = new Size(5, 13);
            base.ClientSize = new Size(0x103, 0xcf);
            base.Controls.Add(this.helpButton);
            base.Controls.Add(this.cancelButton);
            base.Controls.Add(this.okButton);
            base.Controls.Add(this.picAll);
            base.Controls.Add(this.chkAll);
            base.Controls.Add(this.listW);
            base.Controls.Add(this.listH);
            base.Controls.Add(this.lblHeight);
            base.Controls.Add(this.lblWidth);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.Name = "MultiplyForm";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Multiply";
            ((ISupportInitialize) this.picAll).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void picAll_Click(object sender, EventArgs e)
        {
            this.chkAll.Checked = !this.chkAll.Checked;
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            FormMain.ShowHelp(FotoviewLibrary.EffectType.tileImage);
        }
    }
}
