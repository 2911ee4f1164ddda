using System;
using System.ComponentModel;
using System.Windows.Forms;
using FotoviewLibrary;

namespace PopArtBooth.Controls
{
	/// <summary>Button that turns the Space key into a TakePicture event.</summary>
	public class MyButton : System.Windows.Forms.Button
	{
		private System.ComponentModel.IContainer components;

		public MyButton()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Handles the <see cref="System.Windows.Forms.Control.KeyDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.KeyEventArgs"/> containing the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Space is consumed here and never reaches base.OnKeyDown, so it does not click the
			// button; every other key keeps the default behaviour.
			if (e.KeyCode == Keys.Space)
			{
				Utility.RaiseEvent(this, takePicture);
			}
			else
			{
				base.OnKeyDown(e);
			}
		}

		/// <summary>
		/// Backing delegate for TakePicture; stays null until a handler is added.
		/// </summary>
		private EventHandler takePicture;
		/// <summary>
		/// This event occurs when the user presses the space key.
		/// </summary>
		public event EventHandler TakePicture
		{
			add { takePicture += value; }
			remove { takePicture -= value; }
		}
	}
}
