/*
 * Holds the row and column gaps between panels and how the row gap is measured. It has a copy
 * constructor and a memento pair for saving and restoring that state. SaveMemento copies the three
 * values into an EGSPanelSpacingMemento, which an EGSPanelSpacingCareTaker can hold, and
 * RestoreMemento writes them back through the setters. EGSPanelsArray creates one per array and
 * copies it through Clone.
 */
using System;

namespace GarteBex
{
    [Serializable]
    public class EGSPanelSpacing
    {
        public EGSPanelSpacing()
        {
            // A new instance starts at zero row and column spacing with the ShadowToPanel
            // measurement; the copy constructor skips this and takes every value from the source.
            this.SetDefaultValues();
        }

        public double RowSpacing { get; private set; }
        public double ColumnSpacing { get; private set; }
        public EGSRowSpacingDimensionType RowSpacingDimType { get; private set; }
        /// <summary>
        /// True only when the row gap is measured ShadowToPanel; IsRS_ClearGap tests the ClearGap
        /// mode the same way.
        /// </summary>
        public bool IsRS_ShadowToPanel
        {
            get
            {
                if (RowSpacingDimType != EGSRowSpacingDimensionType.ShadowToPanel)
                {
                    return false;
                }
                return true;
            }
        }
        public bool IsRS_ClearGap
        {
            get
            {
                if (RowSpacingDimType != EGSRowSpacingDimensionType.ClearGap)
                {
                    return false;
                }
                return true;
            }
        }
        public void SetRowSpacing(double value)
        {
            // Spacing setters store any value with no range check, so negative or zero spacing is
            // kept as given.
            if (RowSpacing != value)
            {
                RowSpacing = value;
            }
        }
        public void SetColumnSpacing(double value)
        {
            if (ColumnSpacing != value)
            {
                ColumnSpacing = value;
            }
        }

        public void SetRowSpacingDimType(EGSRowSpacingDimensionType val)
        {
            if (RowSpacingDimType != val)
            {
                RowSpacingDimType = val;
            }
        }
        public void SetDefaultValues()
        {
            SetRowSpacing(0);
            SetColumnSpacing(0);
            // Assigned directly rather than through SetRowSpacingDimType; the result is the same,
            // since the setter only skips equal values.
            RowSpacingDimType = EGSRowSpacingDimensionType.ShadowToPanel;
        }

        public EGSPanelSpacing(EGSPanelSpacing other)
        {
            CopyDataFrom(other);
        }

        private void CopyDataFrom(EGSPanelSpacing other)
        {
            this.RowSpacing = other.RowSpacing;
            this.ColumnSpacing = other.ColumnSpacing;
            this.RowSpacingDimType = other.RowSpacingDimType;
        }

        /// <summary>
        /// Returns a new EGSPanelSpacing built by the copy constructor, typed as object, so callers
        /// cast it back, as EGSPanelsArray does.
        /// </summary>
        internal object Clone()
        {
            return new EGSPanelSpacing(this);
        }

        public EGSPanelSpacingMemento SaveMemento()
        {
            // Both memento methods write a line to the console on each call.
            Console.WriteLine("\nSaving current state\n");
            return new EGSPanelSpacingMemento(this.RowSpacing, this.ColumnSpacing, this.RowSpacingDimType);
        }

        public void RestoreMemento(EGSPanelSpacingMemento memento)
        {
            Console.WriteLine("\nRestoring previous state\n");
            // Restores through the setters, so values that already match are left untouched; the
            // memento must be non-null.
            this.SetRowSpacing(memento.RowSpacing);
            this.SetColumnSpacing(memento.ColumnSpacing);
            this.SetRowSpacingDimType(memento.RowSpacingDimType);
        }
        public class EGSPanelSpacingMemento
        {
            public double RowSpacing { get; private set; }
            public double ColumnSpacing { get; private set; }
            public EGSRowSpacingDimensionType RowSpacingDimType { get; private set; }
            // Constructor
            public EGSPanelSpacingMemento(double rowSpacing, double columnSpacing, EGSRowSpacingDimensionType rowSpacingDimType)
            {
                RowSpacing = rowSpacing;
                ColumnSpacing = columnSpacing;
                RowSpacingDimType = rowSpacingDimType;
            }
        }
        public class EGSPanelSpacingCareTaker
        {
            /// <summary>
            /// Holds a single memento; setting a new one replaces the previous, so only one saved
            /// state is kept.
            /// </summary>
            private EGSPanelSpacingMemento _memento;

            // Gets or sets memento
            public EGSPanelSpacingMemento Memento
            {
                get { return _memento; }
                set { _memento = value; }
            }
        }
    }
}
