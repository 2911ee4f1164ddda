/*
 * Modal picker that lists the given devices by name, one row each, with the DsDevice object kept
 * in the row's Tag. After the dialog closes, the caller reads SelectedIndex and SelectedDevice.
 * OK, a double-click and Cancel all fill in both fields before closing, and both Cancel and OK
 * with nothing selected fall back to the first row. Init replaces the designer title with whatever
 * LP.Text returns for the language held in staticVariables.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DShowNET.Device;
using FotoviewLibrary;

namespace DShowNET
{
	/// <summary>
	/// Dialog for selecting a video capture device.
	/// </summary>
	public class DeviceSelectorForm : System.Windows.Forms.Form
	{
		// return values
		public int SelectedIndex;
		public DsDevice SelectedDevice;

		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.ListView deviceListVw;
		private System.Windows.Forms.ColumnHeader nameColHd;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;

		public DeviceSelectorForm(ArrayList devs)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			ListViewItem item = null;
			// The ArrayList is untyped, so any element that is not a DsDevice throws
			// InvalidCastException here.
			foreach( DsDevice dev in devs )
			{
				// Image index 0 is the only image registered in imageList1.
				item = new ListViewItem(dev.Name, 0);
				item.Tag = dev;
				deviceListVw.Items.Add(item);
			}
		}
		
		public void Init(StaticVariables staticVariables)
		{
			this.Text = LP.Text(staticVariables.language, LanguageItem.SelectVideoCaptureDevice);
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceSelectorForm));
			this.deviceListVw = new System.Windows.Forms.ListView();
			this.nameColHd = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// deviceListVw
			// 
			this.deviceListVw.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColHd});
			this.deviceListVw.FullRowSelect = true;
			this.deviceListVw.GridLines = true;
			this.deviceListVw.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.deviceListVw.HideSelection = false;
			this.deviceListVw.Location = new System.Drawing.Point(8, 8);
			this.deviceListVw.MultiSelect = false;
			this.deviceListVw.Name = "deviceListVw";
			this.deviceListVw.Scrollable = false;
			this.deviceListVw.Size = new System.Drawing.Size(328, 216);
			this.deviceListVw.SmallImageList = this.imageList1;
			this.deviceListVw.TabIndex = 0;
			this.deviceListVw.UseCompatibleStateImageBehavior = false;
			this.deviceListVw.View = System.Windows.Forms.View.Details;
			this.deviceListVw.DoubleClick += new System.EventHandler(this.deviceListVw_DoubleClick);
			// 
			// nameColHd
			// 
			this.nameColHd.Text = "Name";
			this.nameColHd.Width = 400;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "124565_43588_16_webcam_icon.png");
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(92, 236);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(176, 236);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// DeviceSelectorForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(344, 268);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.deviceListVw);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceSelectorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select a video capture device";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A double-click runs the same selection logic as the OK button.
		/// </summary>
		private void deviceListVw_DoubleClick(object sender, System.EventArgs e)
		{
			okButton_Click(sender, e);
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// If the list has no rows at all, Items[0] throws ArgumentOutOfRangeException.
			if(deviceListVw.SelectedItems.Count < 1)
			{
				// if none selected we default to the first device
				SelectedIndex = 0;
				SelectedDevice = deviceListVw.Items[0].Tag as DsDevice;
			}
			else
			{
				// MultiSelect is off, so there is at most one selected index.
				SelectedIndex = deviceListVw.SelectedIndices[0];
				SelectedDevice = deviceListVw.SelectedItems[0].Tag as DsDevice;
			}
			Close();
		}
	
		/// <summary>
		/// Cancel still records the first device, so callers can tell a cancel apart only through
		/// the dialog result.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// if none selected we default to the first device
			SelectedIndex = 0;
			SelectedDevice = deviceListVw.Items[0].Tag as DsDevice;
			Close();
		}

	}
}
