/*
 * Describes one panel model as a named EGObject: its size, capacity, allowed angle range, weight,
 * part number and cost. The object type name passed to the base is chosen at each construction
 * from the application's trial mode, with a trial marker prefixed in trial mode. Setters guard
 * their inputs: dimensions must be positive, capacity and angle range are clamped, and other
 * values are stored as given. PostProcessSet fills a missing part number and re-clamps capacity.
 * EGSPanelsArray looks specs up by id in the current panel library to total capacity, weight and
 * cost.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace GarteBex
{
    [Serializable]
    public class EGSPanelSpec : EGObject
    {
        public EGSPanelSpec()
            : base(ObjectTypeName)
        {
            // Defaults are 32 thick, 1650 high and 990 wide, with capacity 4.0 and weight 18.
            // AngleRangeDeg and Cost stay 0, and PartNumber stays null.
            this.SetPanelDimensionDefault();
            this.SetPanelSpecsDefault();
        }
        public EGSPanelSpec(string name, double width, double height, double thickness, double angleRangeDeg,
            double capacity, double weight, string partnumber, double cost)
            : base(ObjectTypeName)
        {
            // Assigns straight to the properties, bypassing the setters, so nothing here is
            // checked or clamped; PostProcessSet can clamp Capacity afterwards.
            Width = width;
            Height = height;
            Thickness = thickness;
            AngleRangeDeg = angleRangeDeg;
            Capacity = capacity;
            Weight = weight;
            PartNumber = partnumber;
            Cost = cost;
            SetName(name);
        }

        public EGSPanelSpec Clone()
        {
            // Starts from the default constructor, then the initializer overwrites every value;
            // the private setters are reachable because this code is inside the class.
            var result = new EGSPanelSpec()
            {
                Width = Width,
                Height = Height,
                Thickness = Thickness,
                AngleRangeDeg = AngleRangeDeg,
                Capacity = Capacity,
                Weight = Weight,
                PartNumber = PartNumber,
                Cost = Cost,
            };
            result.SetName(Name);
            return result;
        }
        private static bool isTrialMode
        {
            get
            {
                return GarteBexApp.Instance().TrialMode;
            }
        }
        public static string ObjectTypeName
        {
            get
            {
                // Read on each access, so a change of trial mode affects only objects built
                // afterwards; the trial form is the marker followed by "PanelSpec".
                if (!isTrialMode)
                {
                    return ObjectTypeNameLic;
                }
                else
                {
                    return ObjectTypeNameTrial;
                }
            }
        }
        public static string ObjectTypeNameTrial
        {
            get
            {
                return trialmarker + ObjectTypeNameLic;
            }
        }
        public static string ObjectTypeNameLic
        {
            get
            {
                return "PanelSpec";
            }
        }
        public double Width { get; private set; }
        public double Height { get; private set; }
        public double Thickness { get; private set; }
        public double Capacity { get; private set; }
        public double AngleRangeDeg { get; private set; }
        public double Weight { get; private set; }
        public string PartNumber { get; private set; }
        public double Cost { get; private set; }

        /// <summary>
        /// These are the limits the setters apply: angle range 0 to 20, dimensions strictly above
        /// 0, and capacity 0.05 to 500000.
        /// </summary>
        protected static double m_MaxAngleRange
        {
            get
            {
                return 20;
            }
        }
        protected static double m_MinValueForDimensions
        {
            get
            {
                return 0;
            }
        }
        protected static double m_MinCapacity
        {
            get
            {
                return 0.05;
            }
        }
        protected static double m_MaxCapacity
        {
            get
            {
                return 500000;
            }
        }

        public void SetPanelSpecName(string name)
        {
            this.SetName(name);
        }
        private void SetPanelDimensionDefault()
        {
            SetThickness(32);
            SetHeight(1650);
            SetWidth(990);
        }
        private void SetPanelSpecsDefault()
        {
            SetCapacity(4.0);
            SetWeight(18);
        }
        public void SetDefaultPartNum()
        {
            this.SetPartNumber(Name);
        }
        public void SetWidth(double w)
        {
            // A value of 0 or below is ignored and the old width kept; for example, SetWidth(-5)
            // leaves 990 on a default spec. Height and thickness follow the same rule.
            if (Width != w && w > m_MinValueForDimensions)
            {
                Width = w;
            }
        }

        internal void PostProcessSet()
        {
            // A null or empty part number falls back to the spec's name.
            if (string.IsNullOrEmpty(PartNumber))
            {
                this.SetDefaultPartNum();
            }
            // Passing the current value back through SetCapacity re-clamps it: a stored 0 becomes
            // 0.05 and 600000 becomes 500000.
            SetCapacity(Capacity);
        }

        public void SetHeight(double val)
        {
            if (Height != val && val > m_MinValueForDimensions)
            {
                Height = val;
            }
        }
        public void SetThickness(double val)
        {
            if (Thickness != val && val > m_MinValueForDimensions)
            {
                Thickness = val;
            }
        }

        public void SetCapacity(double val)
        {
            // The upper bound is applied first, then the lower: SetCapacity(0.01) stores 0.05 and
            // SetCapacity(1e6) stores 500000.
            val = Math.Min(val, m_MaxCapacity);
            val = Math.Max(val, m_MinCapacity);
            if (Capacity != val)
            {
                Capacity = val;
            }
        }
        public void SetWeight(double val)
        {
            if (Weight != val)
            {
                Weight = val;
            }
        }
        public void SetAngleRangeDeg(double valDeg)
        {
            // Clamped to 0..20: a value of 25 stores 20 and -3 stores 0.
            valDeg = Math.Min(valDeg, m_MaxAngleRange);
            valDeg = Math.Max(valDeg, 0);
            if (AngleRangeDeg != valDeg)
            {
                AngleRangeDeg = valDeg;
            }
        }
        public void SetPartNumber(string partnum)
        {
            if (PartNumber != partnum)
            {
                PartNumber = partnum;
            }
        }
        public void SetCost(double val)
        {
            if (Cost != val)
            {
                Cost = val;
            }
        }
        /// <summary>
        /// Set once, when the type's static fields are initialized, from the application's marker
        /// at that time; GarteBexApp.Instance() must be usable before this class is first touched.
        /// </summary>
        static string trialmarker = GarteBexApp.Instance().m_strTrialMarker;
    }
}
