/*
 * Describes the project site by a name, latitude and longitude magnitudes with hemisphere flags,
 * and a geographic north vector from which east is derived. Latitude and longitude are kept
 * between 0 and their maximum, and the side is carried by IsNorth and IsEast. The constructor sets
 * nothing. SetDefaultValue fills in the starting site, and PostProcessSet replaces a zero
 * longitude with the default.
 */
using System;
using System.Linq;
using MathNet.Spatial.Euclidean;

namespace GarteBex
{
    [Serializable]
    public class EGSLocationDetails
    {
        public EGSLocationDetails()
        {   
        }

        public void SetDefaultValue()
        {
            // These values are assigned directly, bypassing the setters' clamps; all of them lie
            // inside the ranges anyway.
            this.Name = "New Solar Project";
            this.LattitudeDeg = 23.5000;
            this.LongitudeDeg = 77.5000;//77.5 For India.
            this.IsNorth = true;
            this.IsEast = true;
            this.GeograhicNorth = new Vector3D(0.00, 1.00, 0.00);
        }

        #region Public Properties
        public string Name { get; private set; }
        public double LattitudeDeg { get; private set; }
        public double LongitudeDeg { get; private set; }
        public bool IsNorth { get; private set; }
        /// <summary>
        /// Derived, so exactly one of North and South, and exactly one of East and West, is true.
        /// </summary>
        public bool IsSouth { get { return !IsNorth; } }
        public bool IsEast { get; private set; }
        public bool IsWest { get { return !IsEast; } }
        public Vector3D GeograhicNorth { get; private set; }
        #endregion Public Properties

        #region Static Variables
        protected static double m_MinLatitude { get { return 0.0; } }
        protected static double m_MaxLatitude { get { return 90.0; } }

        protected static double m_MinLongitude { get { return 0.0; } }
        protected static double m_MaxLongitude { get { return 180.0; } }
        #endregion Static Variables

        #region Set methods
        public void SetName(string str)
        {
            this.Name = str;
        }

        public void SetLattitude(double latDeg)
        {
            // Clamps to 0..90: 95 becomes 90 and a negative value becomes 0. A southern latitude
            // is therefore given as a positive number with IsNorth false.
            latDeg = System.Math.Min(latDeg, m_MaxLatitude);
            latDeg = System.Math.Max(latDeg, m_MinLatitude);
            if (LattitudeDeg != latDeg)
            {
                LattitudeDeg = latDeg;
            }
        }

        public void SetDefaultLongitude()
        {
            this.SetLongitude(77.5000);
        }

        public void SetLongitude(double longiDeg)
        {
            // Clamps to 0..180 the same way, with IsEast giving the side.
            longiDeg = System.Math.Min(longiDeg, m_MaxLongitude);
            longiDeg = System.Math.Max(longiDeg, m_MinLongitude);
            if (LongitudeDeg != longiDeg)
            {
                this.LongitudeDeg = longiDeg;
            }
        }

        public void SetIsNorth(bool isNorth)
        {
            this.IsNorth = isNorth;
        }

        public void SetIsEast(bool isEast)
        {
            this.IsEast = isEast;
        }

        public void SetGeograhicNorth(Vector3D geonorth)
        {
            this.GeograhicNorth = geonorth;
        }
        #endregion Set methods

        public Vector3D GetGeographicEast()
        {
            // North is crossed with the up axis: (0, 1, 0) × (0, 0, 1) gives (1, 0, 0), so east
            // lies along X.
            return GeograhicNorth.CrossProduct(new Vector3D(0.00, 0.00, 1.00));
        }

        internal void PostProcessSet()
        {
            // A longitude of exactly 0, which is also the unset value, is replaced by the default
            // 77.5.
            if (this.LongitudeDeg == 0.00)
            {
                this.SetDefaultLongitude();
            }
          
        }

        #region Save and Restore Memento

        public EGSLocationDetailsMemento SaveMemento()
        {
            return new EGSLocationDetailsMemento(this.Name, this.LattitudeDeg, this.LongitudeDeg, this.IsNorth, this.IsEast, this.GeograhicNorth);
        }

        public void RestoreMemento(EGSLocationDetailsMemento memento)
        {
            // Values are assigned directly, so restored values skip the setters' clamps.
            this.Name = memento.Name;
            this.LattitudeDeg = memento.LattitudeDeg;
            this.LongitudeDeg = memento.LongitudeDeg;
            this.IsNorth = memento.IsNorth;
            this.IsEast = memento.IsEast;
            this.GeograhicNorth = memento.GeograhicNorth;
        }



        #endregion Save and Restore Memento
    }
}
