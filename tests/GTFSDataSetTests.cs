using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using welmeza;
using Xunit;

// Tests that load a feed change the working directory, so none runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GTFSDataSetTests
{
	internal static void EnterTempDirectory()
	{
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(path);
		Directory.SetCurrentDirectory(path);
	}

	// A small feed, read with commas for decimals, whose departures from stop A fall 10, 30, 50 and
	// 70 minutes from now, and from B in 2 seconds. OFF runs on none of their dates. The one at 50,
	// of a route not in routes.txt, is written past 24:00 of yesterday's service.
	internal static DateTime WriteFeed()
	{
		EnterTempDirectory();
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		DateTime now = DateTime.Now;
		Func<int, string> at = minutes => now.AddMinutes(minutes).ToString("HH:mm:ss");
		Func<int, string> on = minutes => "," + now.AddMinutes(minutes).ToString("yyyyMMdd") + ",1";
		File.WriteAllLines("stops.txt", new[] { "h", "A,1,\"Alpha\",,1.5,2", "B,2,\"Beta, B\",,1,2" });
		File.WriteAllLines("routes.txt", new[] { "h", "R,x,7,Name,,3,,FF8000,0000FF" });
		File.WriteAllLines("trips.txt", new[] { "h", "R,ON,T1,North,0", "R,OFF,T2,Off,0", "X,LATE,T3,Lost,1" });
		File.WriteAllLines("stop_times.txt", new[] { "h", "T1,x," + at(30) + ",A,1", "T1,x," + at(10) + ",A,1",
			"T1,x," + at(70) + ",A,1", "T1,x," + now.AddSeconds(2).ToString("HH:mm:ss") + ",B,1", "T2,x," + at(20) + ",A,1",
			"T3,x," + (now.AddMinutes(50).Hour + 24) + at(50).Substring(2) + ",A,1" });
		File.WriteAllLines("calendar_dates.txt", new[] { "h", "OFF" + on(4320), "LATE" + on(50 - 1440) }
			.Concat(new[] { 10, 30, 70, 1440 }.Select(m => "ON" + on(m))));
		return now;
	}

	[Fact]
	public void TimesRollForwardToTheNextDay()
	{
		Assert.Equal(DateTime.Today.AddDays(1), new StopTime("T,x,00:00:00,A,1").DepartureTime);
	}

	[Fact]
	public void WindowTakesStartAndEndAndUnknownRoutesGiveNumberZero()
	{
		DateTime now = WriteFeed();
		GTFSDataSet data_set = new GTFSDataSet();
		Stop alpha = data_set.Stops.Find(s => s.Name == "Alpha");
		DateTime start = DateTime.Parse(now.AddMinutes(10).ToString("s")), end = start.AddMinutes(40);
		var departures = data_set.GetDepartures(alpha, start, end);
		Assert.Equal(new[] { "North", "North", "Lost" }, departures.Select(d => d.Direction));
		Assert.Equal(new[] { 7, 7, 0 }, departures.Select(d => d.RouteNumber));
		Assert.Equal(new[] { Color.FromArgb(255, 128, 0), Color.FromArgb(0, 0, 255) }, new[] { departures[0].RouteColor, departures[0].RouteTextColor });
		// B's departure passes after the load, and rolls forward to tomorrow.
		System.Threading.Thread.Sleep(3000);
		Assert.Single(data_set.GetDepartures(data_set.Stops[1], now.AddHours(23), now.AddDays(2)));
	}
}
