using System;
using System.Windows.Forms;

namespace PopArtBooth
{
	static class Program
	{
		/// <summary>
		/// The start of the program.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new FormMain());
		}
	}
}
