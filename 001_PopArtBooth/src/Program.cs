/*
 * Starts the application with visual styles and runs FormMain as its main window.
 */
using System;
using System.Windows.Forms;

namespace PopArtBooth
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new FormMain());
		}
	}
}
