/*
 * Snapshot of a bill of materials' discount, rounding settings and manual lines, filled once by
 * its constructor.
 */
using System.Collections.Generic;

namespace GarteBex
{
    public class EGSBOMDetailsMemento
    {
        public double Discount { get; private set; }
        public bool IsRoundingupRequired { get; private set; }
        public int RoundingupFactor { get; private set; }
        public List<EGSBomLineItem> ManuallyAddedParts = new List<EGSBomLineItem>();

        public EGSBOMDetailsMemento(double discount, bool isRoundingupRequired, int roundingupFactor, List<EGSBomLineItem> manuallyAddedParts)
        {
            this.Discount = discount;
            this.IsRoundingupRequired = isRoundingupRequired;
            this.RoundingupFactor = roundingupFactor;
            // The list belongs to the memento, so later adds or removes on the source list do not
            // reach it; the items in it are still shared.
            this.ManuallyAddedParts.Clear();
            this.ManuallyAddedParts.AddRange(manuallyAddedParts);
        }
    }
}
