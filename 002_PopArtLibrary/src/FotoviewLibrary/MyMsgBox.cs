/*
 * Shows modal message boxes. Each user-facing overload ends in ErrorBox(string) or InfoBox, which
 * call Show with the caption staticVariables.settings.NAME_VERSION. The other ErrorBox overloads
 * only build the text: from an exception message, from a LanguageItem looked up through LP.Text in
 * staticVariables.language, or from a file name set on its own line above the message. The
 * ErrorBoxDev overloads swallow every exception. The one taking StaticVariables falls back, when
 * Show fails, to the variant captioned with Application.ProductName.
 */
using System;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>Message boxes in the user's language, titled with the program name and version.</summary>
	public static class MyMsgBox
	{
		#region Errors for the user

		public static void ErrorBox(IWin32Window owner, Exception ex, StaticVariables staticVariables)
		{
			ErrorBox(owner, ex.Message, staticVariables);
		}

		public static void ErrorBox(IWin32Window owner, string text, StaticVariables staticVariables)
		{
			Show(owner, text, staticVariables, MessageBoxIcon.Error);
		}

		public static void ErrorBox(IWin32Window owner, LanguageItem item, StaticVariables staticVariables)
		{
			ErrorBox(owner, LP.Text(staticVariables.language, item), staticVariables);
		}

		public static void ErrorBox(IWin32Window owner, Exception ex, LanguageItem item, StaticVariables staticVariables)
		{
			ErrorBox(owner, LP.Text(staticVariables.language, item) + Environment.NewLine + ex.Message, staticVariables);
		}

		public static void ErrorBoxNoImages(IWin32Window owner, string folder, StaticVariables staticVariables)
		{
			// The translated text carries a <foldername> placeholder, which is replaced by the
			// folder path; a text without it is shown unchanged.
			ErrorBox(owner, LP.Text(staticVariables.language, LanguageItem.li_NoImagesInFolder).Replace("<foldername>", folder), staticVariables);
		}

		public static void ErrorBoxOpen(IWin32Window owner, Exception ex, string file, StaticVariables staticVariables)
		{
			ErrorBox(owner, file + Environment.NewLine + ex.Message, staticVariables);
		}

		public static void ErrorBoxSave(IWin32Window owner, Exception ex, string file, StaticVariables staticVariables)
		{
			ErrorBox(owner, file + Environment.NewLine + ex.Message, staticVariables);
		}

		#endregion

		public static void InfoBox(IWin32Window owner, string text, StaticVariables staticVariables)
		{
			Show(owner, text, staticVariables, MessageBoxIcon.Information);
		}

		#region Unexpected errors

		/// <summary>Never throws, so it is safe in any catch block.</summary>
		public static void ErrorBoxDev(Exception ex)
		{
			ErrorBoxDev(null, ex);
		}

		/// <summary>Never throws.</summary>
		public static void ErrorBoxDev(IWin32Window owner, Exception ex)
		{
			try
			{
				// Stays empty when reading Application.ProductName throws, so the box still
				// appears, just without a caption.
				string caption = "";
				try
				{
					caption = Application.ProductName;
				}
				catch (Exception)
				{
				}
				// A null exception gives an empty message instead of a NullReferenceException.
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

		/// <summary>Never throws.</summary>
		public static void ErrorBoxDev(IWin32Window owner, Exception ex, StaticVariables staticVariables)
		{
			try
			{
				Show(owner, ex == null ? "" : ex.Message, staticVariables, MessageBoxIcon.Error);
			}
			catch (Exception)
			{
				// Reached when Show fails, for example with a null staticVariables or settings;
				// the fallback needs neither.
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
