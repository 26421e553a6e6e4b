/*
 * Describes a route reply that TrackRepository deserializes: a track holds the points it visited,
 * its stops and a total distance. Point and stop times are kept as strings, while each stop
 * carries its duration as a TimeSpan.
 */
using System.Collections.Generic;

namespace Manager.Model {
    public class TrackInfo {
        public List<ShortLocation> Locations { get; set; }
        public List<Stopping> Stoppings { get; set; }
        public double Distance { get; set; }
    }
    public class ShortLocation {
        public Coordinate Point { get; set; }
        public string DateTime { get; set; }
    }
    public class Coordinate {
        public float Latitude { get; set; }
        public float Longitude { get; set; }
    }
    public class Stopping {
        public Coordinate Position { get; set; }
        public string Begin { get; set; }
        public System.TimeSpan Time { get; set; }
    }
}
