// Stand-in for the two servers that src/TrackRepository.cs asks at the DeviceServer and TrackServer
// addresses of src/App.config: the devices server (the device serial of a truck's plate) and the
// tracking server (a device's track over a period, with its distance and stops). Both answers are
// computed from the GPS fixes recorded in fixes.csv beside this file (times in UTC).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace TrackingServer
{
    public static class Program
    {
        private const string DeviceServer = "http://localhost:1972/";
        private const string TrackServer = "http://localhost:8092/";
        private const double StopRadiusKm = 0.3;
        private static readonly TimeSpan StopMinimum = TimeSpan.FromMinutes(15);

        private record Fix(string Serial, string Plate, DateTime Time, float Latitude, float Longitude);

        public static void Main()
        {
            var fixes = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "fixes.csv")).Skip(1)
                .Select(line => line.Split(';'))
                .Select(f => new Fix(f[0], f[1], DateTime.Parse(f[2], CultureInfo.InvariantCulture),
                    float.Parse(f[3], CultureInfo.InvariantCulture), float.Parse(f[4], CultureInfo.InvariantCulture)))
                .ToList();
            var listener = new HttpListener();
            listener.Prefixes.Add(DeviceServer);
            listener.Prefixes.Add(TrackServer);
            listener.Start();
            Console.WriteLine($"Devices server: {DeviceServer}, tracking server: {TrackServer}");
            while (true)
            {
                var context = listener.GetContext();
                var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
                var answer = "";
                if (query["~Plate~"] != null)
                    answer = fixes.FirstOrDefault(f => string.Equals(f.Plate, query["~Plate~"], StringComparison.OrdinalIgnoreCase))?.Serial ?? "";
                else if (context.Request.Url.AbsolutePath == "/api/smarttrack" && query["request"] == "abouttrack")
                    answer = Track(fixes, query["serial"], DateTime.Parse(query["dateBegin"]), DateTime.Parse(query["dateEnd"]));
                else
                    context.Response.StatusCode = 404;
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static string Track(List<Fix> fixes, string serial, DateTime begin, DateTime end)
        {
            var track = fixes.Where(f => f.Serial == serial && f.Time >= begin && f.Time <= end).OrderBy(f => f.Time).ToList();
            var stoppings = new List<object>();
            for (var first = 0; first < track.Count;)
            {
                var last = first;
                while (last + 1 < track.Count && Kilometres(track[first], track[last + 1]) <= StopRadiusKm)
                    last++;
                var time = track[last].Time - track[first].Time;
                if (time >= StopMinimum)
                    stoppings.Add(new { Position = Point(track[first]), Begin = Text(track[first].Time), Time = time });
                first = last + 1;
            }
            return JsonSerializer.Serialize(new
            {
                Locations = track.Select(f => new { Point = Point(f), DateTime = Text(f.Time) }),
                Stoppings = stoppings,
                Distance = Math.Round(track.Zip(track.Skip(1), Kilometres).Sum(), 1)
            });
        }

        private static object Point(Fix fix)
        {
            return new { fix.Latitude, fix.Longitude };
        }

        private static string Text(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        // Great-circle distance between two fixes, in km.
        private static double Kilometres(Fix a, Fix b)
        {
            double Radians(float degrees) => degrees * Math.PI / 180;
            var h = Math.Pow(Math.Sin((Radians(b.Latitude) - Radians(a.Latitude)) / 2), 2) +
                    Math.Cos(Radians(a.Latitude)) * Math.Cos(Radians(b.Latitude)) *
                    Math.Pow(Math.Sin((Radians(b.Longitude) - Radians(a.Longitude)) / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(h));
        }
    }
}
