/*
 * Unit and layout choices for panel arrays; the jig tests use flatonroof and TiltfaceAzimuth.
 */
namespace GarteBex
{
    public enum UOMLength { mm, cm, m, inch }

    public enum UOMWeight { kg }

    public enum UOMCapacity { kW }

    public enum EGSRowSpacingDimensionType { ShadowToPanel, ClearGap }

    public enum EGPanelLayout { rankandfile, staggered }

    public enum EGPanelAlignment { roofline, geonorth }

    public enum EGPanelPlacement { flatonroof, facesundir, TiltfaceAzimuth }
}
