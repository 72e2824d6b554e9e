/*
 * Stores an array's panel layout, alignment and placement choices as three enum values. The
 * defaults are rank-and-file layout, roofline alignment and tilt-facing-azimuth placement. Each
 * Is* property tests one value: EGSPanelsArray reads IsPPFlat to zero the tilt and IsPPFaceSunDir
 * to enable azimuth editing. Clone builds a copy through the copy constructor.
 */
using System;

namespace GarteBex
{
    [Serializable]
    public class EGSPlacementPref
    {
        public EGSPlacementPref()
        {
            SetDefault();
        }
        private void SetDefault()
        {
            this.PanelAlignment = EGPanelAlignment.roofline;
            this.PanelLayout = EGPanelLayout.rankandfile;
            this.PanelPlacment = EGPanelPlacement.TiltfaceAzimuth;
        }
        public EGSPlacementPref(EGSPlacementPref other)
        {
            // The copy constructor skips SetDefault and takes all three values from the source,
            // which must not be null.
            CopyDataFrom(other);
        }
        private void CopyDataFrom(EGSPlacementPref other)
        {
            this.PanelAlignment = other.PanelAlignment;
            this.PanelLayout = other.PanelLayout;
            this.PanelPlacment = other.PanelPlacment;
        }

        #region Attributes

        public EGPanelLayout PanelLayout { get; private set; }
        public EGPanelAlignment PanelAlignment { get; private set; }
        public EGPanelPlacement PanelPlacment{ get; private set; }

        /// <summary>
        /// Unlike the setters in the other panel classes, these assign with no comparison or range
        /// check.
        /// </summary>
        public void SetPanelLayout(EGPanelLayout val)
        {
            this.PanelLayout = val;
        }
        public void SetPanelAlignment(EGPanelAlignment val)
        {
            this.PanelAlignment = val;
        }
        #endregion Attributes
        /// <summary>
        /// Returns object, so callers cast it back, as EGSPanelsArray does with as.
        /// </summary>
        internal object Clone()
        {
            return new EGSPlacementPref(this);
        }
        public void SetPanelPlacment(EGPanelPlacement val)
        {
            this.PanelPlacment = val;
        }
        public bool IsPLInline
        {
            get
            {
                // Inline here means the rankandfile layout; IsPLStaggered tests the staggered
                // layout in the same way.
                if (PanelLayout != EGPanelLayout.rankandfile)
                {
                    return false;
                }
                return true;
            }
        }
        public bool IsPLStaggered
        {
            get
            {
                if (PanelLayout != EGPanelLayout.staggered)
                {
                    return false;
                }
                return true;
            }
        }
        public bool IsPARoofLine
        {
            get
            {
                if (PanelAlignment != EGPanelAlignment.roofline)
                {
                    return false;
                }
                return true;
            }
        }
        public bool IsPAgeonorth
        {
            get
            {
                if (PanelAlignment != EGPanelAlignment.geonorth)
                {
                    return false;
                }
                return true;
            }
        }
        public bool IsPPFlat
        {
            get
            {
                // True only for flatonroof; EGSPanelsArray then disables tilt editing and derives
                // a tilt of 0.
                if (PanelPlacment != EGPanelPlacement.flatonroof)
                {
                    return false;
                }
                return true;
            }
        }
        public bool IsPPFaceSunDir
        {
            get
            {
                if (PanelPlacment != EGPanelPlacement.facesundir)
                {
                    return false;
                }
                return true;
            }
        }
        public bool IsPPTiltFaceAzimuth
        {
            get
            {
                // Tests the default placement, which PostProcessSet in EGSPanelsArray also forces
                // when it rebuilds missing energy data.
                if (PanelPlacment != EGPanelPlacement.TiltfaceAzimuth)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
