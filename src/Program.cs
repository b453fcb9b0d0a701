/*
 * Runs the main window on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace ZalteTra
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}
	}
}
