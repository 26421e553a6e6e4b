// Stand-in for GMap.NET.WindowsPresentation (not served by any package registry): the members that
// Manager calls. The map control keeps its settings and what is drawn on it; it renders no tiles.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }

        public override string ToString()
        {
            return $"{Lat}, {Lng}";
        }
    }

    public enum AccessMode
    {
        ServerOnly,
        ServerAndCache,
        CacheOnly
    }

    public enum MouseWheelZoomType
    {
        MousePositionAndCenter,
        MousePositionWithoutCenter,
        ViewCenter
    }

    public class GMaps
    {
        public static GMaps Instance { get; } = new GMaps();

        public AccessMode Mode { get; set; }
    }
}

namespace GMap.NET.MapProviders
{
    public class GMapProvider
    {
        public GMapProvider(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class GMapProviders
    {
        public static GMapProvider GoogleMap { get; } = new GMapProvider("GoogleMap");
    }
}

namespace GMap.NET.WindowsPresentation
{
    public class GMapMarker
    {
        public GMapMarker(PointLatLng position)
        {
            Position = position;
        }

        public PointLatLng Position { get; set; }
    }

    public class GMapRoute : GMapMarker
    {
        public GMapRoute(IEnumerable<PointLatLng> points) : base(points.FirstOrDefault())
        {
            Points = points.ToList();
        }

        public List<PointLatLng> Points { get; }
    }

    /// <summary>
    /// This control only stores its settings and markers and draws nothing, unlike GMap.NET's
    /// GMapControl, which loads map tiles from its provider and renders them with the markers.
    /// </summary>
    public class GMapControl : Control
    {
        public MapProviders.GMapProvider MapProvider { get; set; }

        public int MinZoom { get; set; }

        public int MaxZoom { get; set; }

        public double Zoom { get; set; }

        public MouseWheelZoomType MouseWheelZoomType { get; set; }

        public bool CanDragMap { get; set; }

        public MouseButton DragButton { get; set; }

        public PointLatLng Position { get; set; }

        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();
    }
}
