/*
 * Starts the app, showing a loading window first if any of the five GTFS files is missing, then
 * the main window.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace welmeza
{
	static class Program
	{
		// The main entry point for the application.
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
				
			if (!File.Exists("stops.txt") || !File.Exists("stop_times.txt") || !File.Exists("trips.txt") || !File.Exists("calendar_dates.txt") || !File.Exists("routes.txt"))
			{
				Application.Run(new LoadingWindow());
			}
			// Reached only once any loading window has closed.
			Application.Run(new MasterWindow());
		}
	}
}
