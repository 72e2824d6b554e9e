/*
 * One bill of materials row with name, description, quantity, unit price and a flag that tells
 * manual rows from generated ones. NetPrice is computed on every read, so it follows changes to
 * quantity or unit price: 3 at 12.5 gives 37.5.
 */
using System;

namespace GarteBex
{
    [Serializable]
    public class EGSBomLineItem
    {
        /// <summary>
        /// Values are stored as given with no range checks, so a negative quantity or price gives a
        /// negative net price.
        /// </summary>
        public EGSBomLineItem(string partName, string partDescription, int qunatity, double unitPrice, bool isManuallyAdded)
        {
            this.PartName = partName;
            this.PartDescription = partDescription;
            this.Quantity = qunatity;
            this.UnitPrice = unitPrice;
            this.IsManuallyAdded = isManuallyAdded;
        }

        #region Properties
        public string PartName { get; private set; }
        public string PartDescription { get; private set; }
        public int Quantity { get; private set; }
        public double UnitPrice { get; private set; }
        public bool IsManuallyAdded { get; private set; }
        public double NetPrice { get { return Quantity * UnitPrice; } }
        #endregion

        #region Setter methods
        /// <summary>
        /// Each setter assigns only when the value differs, which skips redundant assignments.
        /// </summary>
        public void SetPartName(string value)
        {
            if (PartName != value)
            {
                PartName = value;
            }
        }

        public void SetPartDescription(string value)
        {
            if (PartDescription != value)
            {
                PartDescription = value;
            }
        }

        public void SetQuantity(int value)
        {
            if (Quantity != value)
            {
                Quantity = value;
            }
        }

        public void SetUnitPrice(double value)
        {
            if(UnitPrice != value)
            {
                UnitPrice = value;
            }
        }

        public void SetIsManuallyAdded(bool value)
        {
            if(IsManuallyAdded != value)
            {
                IsManuallyAdded = value;
            }
        }
        #endregion
    }
}
