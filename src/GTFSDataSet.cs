using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

// Splits a GTFS line at the commas outside quotes and takes the quotes off quoted fields.
static class CsvLine
{
	public static string[] Split(string line)
	{
		if (line.IndexOf('"') < 0)
			return line.Split(',');
		return Array.ConvertAll(Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)"), f => Regex.Replace(f, "^\"|\"$", "").Replace("\"\"", "\""));
	}
}

// GTFS data point structures
struct Stop
{
	public string ID;
	public string Name;
	public double Latitude;
	public double Longitude;

	public Stop(string gtfsLine)
	{
		string[] ss = CsvLine.Split(gtfsLine);
		ID = ss[0];
		Name = ss[2];
		Latitude = Convert.ToDouble(ss[4], System.Globalization.CultureInfo.InvariantCulture);
		Longitude = Convert.ToDouble(ss[5], System.Globalization.CultureInfo.InvariantCulture);
	}

	public override string ToString()
	{
		return Name;
	}
}

struct StopTime
{
	public string TripID;
	public DateTime DepartureTime;
	public string StopID;
	public int StopSequence;
	public int DaysAfterServiceDay;

	public StopTime(string gtfsLine)
	{
		string[] ss = CsvLine.Split(gtfsLine);
		TripID = ss[0];
		StopSequence = Convert.ToInt32(ss[4]);
		// The time is midnight yesterday plus the hours, minutes and seconds, so a value past 24 hours
		// such as 25:10:00, of yesterday's service, lands at 01:10 today.
		DepartureTime = DateTime.Today.AddDays(-1);
		string[] s = ss[2].Split(':');
		DepartureTime = DepartureTime.AddHours(Convert.ToInt32(s[0]));
		DepartureTime = DepartureTime.AddMinutes(Convert.ToInt32(s[1]));
		DepartureTime = DepartureTime.AddSeconds(Convert.ToInt32(s[2]));
		DaysAfterServiceDay = Convert.ToInt32(s[0]) / 24;
		// Rolls the time forward by whole days until it is not in the past, so parsed at 14:00,
		// 09:30:00 becomes 09:30 tomorrow. The result depends on the clock when the line is read.
		while (DateTime.Now.CompareTo(DepartureTime) > 0)
		{
			DepartureTime = DepartureTime.AddDays(1);
		}
		StopID = ss[3];
	}
}

struct Trip
{
	public string ID;
	public string Headsign;
	public int Direction;
	public string RouteID;
	public string ServiceID;

	public Trip(string gtfsLine)
	{
		string[] ss = CsvLine.Split(gtfsLine);
		ID = ss[2];
		Headsign = ss[3];
		Direction = Convert.ToInt32(ss[4]);
		RouteID = ss[0];
		ServiceID = ss[1];
	}
}

struct CalendarDate
{
	public string ServiceID;
	public DateTime ServiceDay;

	public CalendarDate(string gtfsLine)
	{
		string[] ss = CsvLine.Split(gtfsLine);
		ServiceID = ss[0];
		ServiceDay = DateTime.ParseExact(ss[1], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
	}
}

struct Route
{
	public string ID;
	public int Number;
	public string Name;
	public System.Drawing.Color Color;
	public System.Drawing.Color TextColor;

	public Route(string gtfsLine)
	{
		string[] ss = CsvLine.Split(gtfsLine);
		ID = ss[0];
		Number = Convert.ToInt32(ss[2]);
		Name = ss[3];

		// Columns 7 and 8 hold hex RGB. FF8000 gives r 255, g 128, b 0, and the colour is fully
		// opaque.
		int rgb = Convert.ToInt32(ss[7], 16), r, g, b;
		r = (rgb >> 16) & 0xFF;
		g = (rgb >> 8) & 0xFF;
		b = rgb & 0xFF;
		Color = System.Drawing.Color.FromArgb(r, g, b);
		rgb = Convert.ToInt32(ss[8], 16);
		r = (rgb >> 16) & 0xFF;
		g = (rgb >> 8) & 0xFF;
		b = rgb & 0xFF;
		TextColor = System.Drawing.Color.FromArgb(r, g, b);
	}
}

// Class to ease the transition from GTFS data to UI
struct Departure
{
	public int RouteNumber;
	public string Direction;
	public DateTime Time;
	public System.Drawing.Color RouteColor;
	public System.Drawing.Color RouteTextColor;

	public Departure(Trip trip, DateTime time, List<Route> rl)
	{
		// If no route matches, Find yields a default Route, giving number 0 and empty colours.
		Route r = rl.Find(x => x.ID.Equals(trip.RouteID));
		RouteNumber = r.Number;
		RouteColor = r.Color;
		RouteTextColor = r.TextColor;
		Direction = trip.Headsign;
		Time = time;
	}

	public override string ToString()
	{
		return Time.ToShortTimeString() + " " + Direction;
	}
}

namespace welmeza
{
	// All data useful to this program from the GTFS data set
	class GTFSDataSet
	{
		private List<Stop> stop_list;
		private List<StopTime> stop_time_list;
		private List<Trip> trip_list;
		private List<CalendarDate> calendar_date_list;
		private List<Route> route_list;

		/// <summary>
		/// Returns a copy so callers cannot change the loaded stop list.
		/// </summary>
		public List<Stop> Stops { get { return new List<Stop>(stop_list); } }

		public GTFSDataSet()
		{
			stop_list = new List<Stop>();
			stop_time_list = new List<StopTime>();
			trip_list = new List<Trip>();
			calendar_date_list = new List<CalendarDate>();
			route_list = new List<Route>();

			string[] lines;
			// Each file is read from the working directory, and fields are taken by column
			// position.
			lines = System.IO.File.ReadAllLines(@"stops.txt");
			for (int i = 1; i < lines.Length; i++) // skipping the header row
			{
				stop_list.Add(new Stop(lines[i]));
			}

			lines = System.IO.File.ReadAllLines(@"stop_times.txt");
			for (int i = 1; i < lines.Length; i++) // skipping the header row
			{
				stop_time_list.Add(new StopTime(lines[i]));
			}

			lines = System.IO.File.ReadAllLines(@"trips.txt");
			for (int i = 1; i < lines.Length; i++) // skipping the header row
			{
				trip_list.Add(new Trip(lines[i]));
			}

			lines = System.IO.File.ReadAllLines(@"calendar_dates.txt");
			for (int i = 1; i < lines.Length; i++) // skipping the header row
			{
				calendar_date_list.Add(new CalendarDate(lines[i]));
			}

			lines = System.IO.File.ReadAllLines(@"routes.txt");
			for (int i = 1; i < lines.Length; i++) // skipping the header row
			{
				route_list.Add(new Route(lines[i]));
			}
		}

		public Trip GetTrip(StopTime st) { return trip_list.Find(x => x.ID.Equals(st.TripID)); }

		public Route GetRoute(Trip trip) { return route_list.Find(x => x.ID.Equals(trip.RouteID)); }

		// From a given stop, get the departures that occur between start and end and return it in a list.
		public List<Departure> GetDepartures(Stop stop, DateTime start, DateTime end)
		{
			List<Departure> list = new List<Departure>();
			// Times that have passed since the load roll forward too.
			stop_time_list = stop_time_list.ConvertAll(s => { while (DateTime.Now.CompareTo(s.DepartureTime) > 0) s.DepartureTime = s.DepartureTime.AddDays(1); return s; });
			// The window includes both start and end.
			List<StopTime> stop_times = stop_time_list.FindAll(
				s => s.StopID.Equals(stop.ID) &&
				s.DepartureTime.CompareTo(start) >= 0 && // after or when start occurs
				!(s.DepartureTime.CompareTo(end) > 0) // not after end
				);

			foreach (StopTime st in stop_times)
			{
				Trip corresponding_trip = GetTrip(st);
				// A departure counts only if calendar_dates lists its trip's service on its service day,
				// a day before the date it falls on for each 24 hours of its time.
				if(calendar_date_list.FindIndex(cd => cd.ServiceID.Equals(corresponding_trip.ServiceID) && cd.ServiceDay.Date.Equals(st.DepartureTime.Date.AddDays(-st.DaysAfterServiceDay))) != -1)
					list.Add(new Departure(corresponding_trip, st.DepartureTime, route_list));
			}

			list.Sort((a, b) => a.Time.CompareTo(b.Time)); // should be redundant, but just to be safe

			return list;
		}
	}
}
