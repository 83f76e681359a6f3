/*
 * Drives the main window over the feed WriteFeed writes, and the loading window over the
 * configured one, then checks the list rows and files they leave.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using welmeza;
using Xunit;

public class WindowTests
{
	[Fact]
	public void MasterWindowListsTheChosenStopsDeparturesOfTheComingHour()
	{
		DateTime now = GTFSDataSetTests.WriteFeed();
		using (MasterWindow window = new MasterWindow())
		{
			ComboBox stop_box = window.Controls.OfType<ComboBox>().Single();
			ListBox departure_list = window.Controls.OfType<ListBox>().Single();
			stop_box.Text = "Alpha";
			var rows = departure_list.Items.Cast<Departure>().Select(d => d.ToString());
			// The one at 70 minutes lies past the hour, and T2's at 20 runs on no listed date, so
			// three rows remain.
			string[] expected = new[] { 10, 30, 50 }.Select(m => now.AddMinutes(m).ToShortTimeString()).ToArray();
			Assert.Equal(new[] { expected[0] + " North", expected[1] + " North", expected[2] + " Lost" }, rows);
			stop_box.Text = "Nowhere";
			Assert.Equal(3, departure_list.Items.Count);
		}
	}

	[Fact]
	public void LoadingWindowFetchesTheFeed()
	{
		GTFSDataSetTests.EnterTempDirectory();
		// Run blocks until DownloadCompleted closes the window, or exits the process if the fetch
		// fails.
		Application.Run(new LoadingWindow());
		foreach (string name in new[] { "stops.txt", "stop_times.txt", "trips.txt", "calendar_dates.txt", "routes.txt" })
			Assert.True(File.Exists(name), name);
		Assert.Contains(new GTFSDataSet().Stops, s => s.Name == "Central Station");
	}
}
