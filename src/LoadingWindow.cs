using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;

namespace welmeza
{
	// Fetches the agency's GTFS feed and leaves its files in the working directory.
	class LoadingWindow : Form
	{
		private ProgressBar progress_bar;
		private WebClient web_client;

		public LoadingWindow()
		{
			Text = "Loading the timetable";
			ClientSize = new Size(320, 40);
			progress_bar = new ProgressBar();
			progress_bar.Dock = DockStyle.Fill;
			Controls.Add(progress_bar);

			web_client = new WebClient();
			web_client.DownloadProgressChanged += (sender, e) => progress_bar.Value = e.ProgressPercentage;
			web_client.DownloadFileCompleted += DownloadCompleted;
			Shown += (sender, e) => web_client.DownloadFileAsync(new Uri(ConfigurationManager.AppSettings["GtfsUrl"]), "gtfs.zip");
		}

		// Unpacks the feed over any files already there, or ends the program when it could not be had.
		private void DownloadCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				MessageBox.Show(e.Error.Message, "The timetable could not be fetched");
				Environment.Exit(1);
			}
			using (ZipArchive zip = ZipFile.OpenRead("gtfs.zip"))
			{
				foreach (ZipArchiveEntry entry in zip.Entries)
					entry.ExtractToFile(entry.FullName, true);
			}
			File.Delete("gtfs.zip");
			Close();
		}
	}
}
