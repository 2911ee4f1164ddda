using System;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>
	/// Message boxes in the user's language, titled with the program name and version.
	/// </summary>
	public static class MyMsgBox
	{
		#region Errors for the user

		/// <summary>
		/// Shows the message of ex.
		/// </summary>
		public static void ErrorBox(IWin32Window owner, Exception ex, StaticVariables staticVariables)
		{
			ErrorBox(owner, ex.Message, staticVariables);
		}

		public static void ErrorBox(IWin32Window owner, string text, StaticVariables staticVariables)
		{
			Show(owner, text, staticVariables, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Shows the text of item.
		/// </summary>
		public static void ErrorBox(IWin32Window owner, LanguageItem item, StaticVariables staticVariables)
		{
			ErrorBox(owner, LP.Text(staticVariables.language, item), staticVariables);
		}

		/// <summary>
		/// Shows the text of item with the message of ex on the next line.
		/// </summary>
		public static void ErrorBox(IWin32Window owner, Exception ex, LanguageItem item, StaticVariables staticVariables)
		{
			ErrorBox(owner, LP.Text(staticVariables.language, item) + Environment.NewLine + ex.Message, staticVariables);
		}

		/// <summary>
		/// Says that folder holds no images.
		/// </summary>
		public static void ErrorBoxNoImages(IWin32Window owner, string folder, StaticVariables staticVariables)
		{
			ErrorBox(owner, LP.Text(staticVariables.language, LanguageItem.li_NoImagesInFolder).Replace("<foldername>", folder), staticVariables);
		}

		/// <summary>
		/// Shows the file that could not be opened and the message of ex.
		/// </summary>
		public static void ErrorBoxOpen(IWin32Window owner, Exception ex, string file, StaticVariables staticVariables)
		{
			ErrorBox(owner, file + Environment.NewLine + ex.Message, staticVariables);
		}

		/// <summary>
		/// Shows the file that could not be saved and the message of ex.
		/// </summary>
		public static void ErrorBoxSave(IWin32Window owner, Exception ex, string file, StaticVariables staticVariables)
		{
			ErrorBox(owner, file + Environment.NewLine + ex.Message, staticVariables);
		}

		#endregion

		/// <summary>
		/// Shows text with the information icon.
		/// </summary>
		public static void InfoBox(IWin32Window owner, string text, StaticVariables staticVariables)
		{
			Show(owner, text, staticVariables, MessageBoxIcon.Information);
		}

		#region Unexpected errors

		/// <summary>
		/// Shows the message of an unexpected exception. Never throws, so it is safe in any
		/// catch block.
		/// </summary>
		public static void ErrorBoxDev(Exception ex)
		{
			ErrorBoxDev(null, ex);
		}

		/// <summary>
		/// Shows the message of an unexpected exception over owner. Never throws.
		/// </summary>
		public static void ErrorBoxDev(IWin32Window owner, Exception ex)
		{
			try
			{
				string caption = "";
				try
				{
					caption = Application.ProductName;
				}
				catch (Exception)
				{
				}
				string text = ex == null ? "" : ex.Message;
				if (owner != null)
					MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// As ErrorBoxDev(owner, ex), titled with the program name and version. Never throws.
		/// </summary>
		public static void ErrorBoxDev(IWin32Window owner, Exception ex, StaticVariables staticVariables)
		{
			try
			{
				Show(owner, ex == null ? "" : ex.Message, staticVariables, MessageBoxIcon.Error);
			}
			catch (Exception)
			{
				ErrorBoxDev(owner, ex);
			}
		}

		#endregion

		static void Show(IWin32Window owner, string text, StaticVariables staticVariables, MessageBoxIcon icon)
		{
			string caption = staticVariables.settings.NAME_VERSION;
			if (owner != null)
				MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, icon);
			else
				MessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
		}
	}
}
