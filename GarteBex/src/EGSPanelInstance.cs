/*
 * Holds one placed solar panel as a serializable EGObject: a spec id, a 3D location, and unit
 * width and height directions from which the facing normal is derived. Its object type name gets a
 * trial-marker prefix while the application runs in trial mode. A copy constructor and Clone
 * produce copies.
 */
using RenleTra;
using EGEnergySimulation;
using MathNet.Spatial.Euclidean;
using System;

namespace GarteBex
{
    [Serializable]
    public class EGSPanelInstance : EGObject
    {
        public EGSPanelInstance(EGID panelspec)
          : base(EGSPanelInstance.ObjectTypeName)
        {
            PanelSpecId = panelspec;
        }

        public EGSPanelInstance(EGID panelspec, Point3D panelLoc, UnitVector3D unitWDir,
            UnitVector3D unitHDir)
            : base(EGSPanelInstance.ObjectTypeName)
        {
            PanelSpecId = panelspec;
            Location3D = panelLoc;
            UnitWidthDir = unitWDir;
            UnitHeightDir = unitHDir;
        }

        public EGSPanelInstance(EGSPanelInstance other)
          : base(EGSPanelInstance.ObjectTypeName)
        {
            CopyDataFrom(other);
        }

        /// <summary>
        /// Copies base data, then a new location point, a Clone of the spec id and both direction
        /// vectors renormalized.
        /// </summary>
        private void CopyDataFrom(EGSPanelInstance other)
        {
            base.CopyDataFrom(other);
            Location3D = new Point3D(other.Location3D.X,
                other.Location3D.Y, other.Location3D.Z);
            PanelSpecId = other.PanelSpecId.Clone() as EGID;
            UnitHeightDir = other.UnitHeightDir.ToVector3D().Normalize();
            UnitWidthDir = other.UnitWidthDir.ToVector3D().Normalize();

        }
        /// <summary>
        /// The prefix is read once, when the class is first used, but isTrialMode asks the
        /// application on every access. So ObjectTypeName can switch at run time while the prefix
        /// cannot.
        /// </summary>
        static String trialmarker = GarteBexApp.Instance().m_strTrialMarker;
        static bool isTrialMode
        {
            get
            {
                var app = GarteBexApp.Instance();
                return app.TrialMode;
            }
        }

        public static string ObjectTypeName
        {
            get
            {
                if (!isTrialMode)
                    return ObjectTypeNameLic;
                else
                    return ObjectTypeNameTrial;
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
                return "PanelInst";
            }
        }

        public Point3D Location3D
        {
            get;
            private set;
        }
        public UnitVector3D UnitWidthDir { get; private set; }
        public UnitVector3D UnitHeightDir { get; private set; }
        /// <summary>
        /// The normal is width crossed with height, so swapping the two directions flips it.
        /// </summary>
        public UnitVector3D UnitNormalDir { get {
                return UnitWidthDir.CrossProduct(UnitHeightDir); } }

        public EGID PanelSpecId
        {
            get;
            private set;
        }
        internal Object Clone()
        {
            return new EGSPanelInstance(this);
        }
        void SetLocationAbs(Point3D loc)
        {
            Location3D = loc;
        }
        public void SetUnitWidthDirAbs(UnitVector3D widthori)
        {
            UnitWidthDir = widthori;
        }
        public void SetUnitHeightDirAbs(UnitVector3D heightori)
        {
            UnitHeightDir = heightori;
        }

    }
}
