/*
 * Holds a fixed snapshot of a location's name, latitude, longitude, hemisphere flags and north
 * direction, with every value set once through the constructor.
 */
using MathNet.Spatial.Euclidean;

namespace GarteBex
{
    /// <summary>
    /// Immutable snapshot of all location fields.
    /// </summary>
    public class EGSLocationDetailsMemento
    {
        public string Name { get; private set; }
        public double LattitudeDeg { get; private set; }
        public double LongitudeDeg { get; private set; }
        /// <summary>
        /// The hemisphere flags are stored apart from the degree values and are copied as given.
        /// </summary>
        public bool IsNorth { get; private set; }
        public bool IsEast { get; private set; }
        public Vector3D GeograhicNorth { get; private set; }

        /// <summary>
        /// Latitude comes before longitude in the arguments, so swapping them gives no error.
        /// </summary>
        public EGSLocationDetailsMemento(string name, double lattitudeDeg, double LongitudeDegree, bool north, bool east, Vector3D geograhicNorth)
        {
            this.Name = name;
            this.LattitudeDeg = lattitudeDeg;
            this.LongitudeDeg = LongitudeDegree;
            this.IsNorth = north;
            this.IsEast = east;
            this.GeograhicNorth = geograhicNorth;
        }
    }
}
