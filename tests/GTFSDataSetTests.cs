using System;
using System.Drawing;
using System.IO;
using System.Linq;
using welmeza;
using Xunit;

// Tests that load a feed change the working directory, so none runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GTFSDataSetTests
{
	// Makes a new empty working directory.
	internal static void EnterTempDirectory()
	{
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(path);
		Directory.SetCurrentDirectory(path);
	}

	// A small feed whose departures from stop A fall 10, 30, 50 and 70 minutes from now; ON runs on
	// each of their dates, OFF on none of them. The one at 50 is of a route not in routes.txt.
	internal static DateTime WriteFeed()
	{
		EnterTempDirectory();
		DateTime now = DateTime.Now;
		Func<int, string> at = minutes => now.AddMinutes(minutes).ToString("HH:mm:ss");
		File.WriteAllLines("stops.txt", new[] { "id,code,name,desc,lat,lon", "A,1,Alpha,,1,2", "B,2,Beta,,1,2" });
		File.WriteAllLines("routes.txt", new[] { "h", "R,x,7,Name,,3,,FF8000,0000FF" });
		File.WriteAllLines("trips.txt", new[] { "h", "R,ON,T1,North,0", "R,OFF,T2,Off,0", "X,ON,T3,Lost,1" });
		File.WriteAllLines("stop_times.txt", new[] { "h",
			"T1," + at(30) + "," + at(30) + ",A,1", "T1," + at(10) + "," + at(10) + ",A,1",
			"T1," + at(70) + "," + at(70) + ",A,1", "T1," + at(20) + "," + at(20) + ",B,1",
			"T2," + at(20) + "," + at(20) + ",A,1", "T3," + at(50) + "," + at(50) + ",A,1" });
		File.WriteAllLines("calendar_dates.txt", new[] { "h", "OFF," + now.AddDays(3).ToString("yyyyMMdd") + ",1" }
			.Concat(new[] { 10, 20, 30, 50, 70 }.Select(m => "ON," + now.AddMinutes(m).ToString("yyyyMMdd") + ",1")));
		return now;
	}

	[Fact]
	public void TimesRollForwardToTheNextDay()
	{
		Assert.Equal(DateTime.Today.AddDays(1), new StopTime("T,x,00:00:00,A,1").DepartureTime);
		Assert.Equal(DateTime.Today.AddDays(1).AddHours(1).AddMinutes(10), new StopTime("T,x,25:10:00,A,1").DepartureTime);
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
	}

	[Fact]
	public void RouteColoursComeFromTheHexColumns()
	{
		Route route = new Route("R,x,7,Name,,3,,FF8000,0000FF");
		Assert.Equal(Color.FromArgb(255, 128, 0), route.Color);
		Assert.Equal(Color.FromArgb(0, 0, 255), route.TextColor);
	}
}
