using System.Collections.Generic;

namespace mapPoiExport.map.bean
{
    /// <summary>
    /// An area drawn on the map: Type is "circle", "polygon" or "rectangle".
    /// </summary>
    public class DrawingRegion
    {
        private string type;
        private DrawingArea region;

        public string Type { get => type; set => type = value; }
        public DrawingArea Region { get => region; set => region = value; }
    }

    /// <summary>
    /// Circle: Location and Radius (metres); polygon: Paths; rectangle: SouthWest and NorthEast.
    /// </summary>
    public class DrawingArea
    {
        private Location location;
        private double radius;
        private List<Location> paths;
        private Location southWest;
        private Location northEast;

        public Location Location { get => location; set => location = value; }
        public double Radius { get => radius; set => radius = value; }
        public List<Location> Paths { get => paths; set => paths = value; }
        public Location SouthWest { get => southWest; set => southWest = value; }
        public Location NorthEast { get => northEast; set => northEast = value; }
    }
}
