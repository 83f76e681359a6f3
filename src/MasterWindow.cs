using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace welmeza
{
	// The main window: pick a stop, see its departures of the coming hour.
	class MasterWindow : Form
	{
		private GTFSDataSet data_set;
		private ComboBox stop_box;
		private ListBox departure_list;

		public MasterWindow()
		{
			Text = "Departures";
			ClientSize = new Size(360, 420);
			data_set = new GTFSDataSet();

			List<Stop> stops = data_set.Stops;
			stops.Sort((a, b) => a.Name.CompareTo(b.Name));
			stop_box = new ComboBox();
			stop_box.Dock = DockStyle.Top;
			stop_box.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			stop_box.AutoCompleteSource = AutoCompleteSource.ListItems;
			foreach (Stop s in stops)
				stop_box.Items.Add(s);
			// Picking a stop changes the text too, so one handler serves both picking and typing.
			stop_box.TextChanged += (sender, e) => ShowDepartures();

			departure_list = new ListBox();
			departure_list.Dock = DockStyle.Fill;
			departure_list.DrawMode = DrawMode.OwnerDrawFixed;
			departure_list.ItemHeight = 22;
			departure_list.DrawItem += DrawDeparture;

			Controls.Add(departure_list);
			Controls.Add(stop_box);
		}

		// A typed name that matches no stop changes nothing.
		private void ShowDepartures()
		{
			int i = stop_box.FindStringExact(stop_box.Text);
			if (i == -1)
				return;
			departure_list.Items.Clear();
			foreach (Departure d in data_set.GetDepartures((Stop)stop_box.Items[i], DateTime.Now, DateTime.Now.AddHours(1)))
				departure_list.Items.Add(d);
		}

		// The route number on a box in the route's colours, then the time and headsign.
		private void DrawDeparture(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0)
				return;
			Departure d = (Departure)departure_list.Items[e.Index];
			Rectangle box = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 1, 40, e.Bounds.Height - 2);
			using (SolidBrush fill = new SolidBrush(d.RouteColor))
				e.Graphics.FillRectangle(fill, box);
			TextRenderer.DrawText(e.Graphics, d.RouteNumber.ToString(), e.Font, box, d.RouteTextColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			TextRenderer.DrawText(e.Graphics, d.ToString(), e.Font, new Point(box.Right + 6, e.Bounds.Y + 4), e.ForeColor);
		}
	}
}
