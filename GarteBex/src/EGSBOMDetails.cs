/*
 * Keeps a bill of materials made of manually entered lines and lines generated from the current
 * document, with discount and rounding settings, and derives the total and selling prices.
 * CalculateBOMInternal rebuilds the generated lines from the document's panel counts per spec and
 * the current library's specs. It then sums every line's net price into TotalPrice and computes
 * SellingPrice from that, so the three steps must run in this order. The memento keeps only the
 * discount, the rounding settings and the manual lines, because generated lines and prices are
 * recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarteBex
{
    [Serializable]
    public class EGSBOMDetails
    {
        public List<EGSBomLineItem> ManuallyAddedParts = new List<EGSBomLineItem>();
        public List<EGSBomLineItem> AutomaticallyGeneratedParts = new List<EGSBomLineItem>();

        public EGSBOMDetails()
        {
            SetDefaultValues();
        }

        #region Properties
        public double Discount { get; private set; }
        public bool IsRoundingupRequired { get; private set; }
        /// <summary>
        /// A factor of 0 leaves the price unrounded even when rounding is required.
        /// </summary>
        public int RoundingupFactor { get; private set; }
        public double TotalPrice { get; private set; }
        public double SellingPrice { get; private set; }
        #endregion

        #region Static Variables
        protected static double m_MinDiscount { get { return 0.0; } }
        protected static double m_MaxDiscount { get { return 100; } }

        #endregion
        #region Setter methods

        public void SetDiscount(double val)
        {
            // Discount is a percentage clamped to 0..100: 120 becomes 100 and -5 becomes 0.
            val = System.Math.Min(val, m_MaxDiscount);
            val = System.Math.Max(val, m_MinDiscount);
            if (Discount != val)
            {
                Discount = val;
            }
        }

        public void SetIsRoundingupRequired(bool val)
        {
            if (IsRoundingupRequired != val)
            {
                IsRoundingupRequired = val;
            }
        }

        public void SetRoundingUpFactor(int val)
        {
            if (RoundingupFactor != val)
            {
                RoundingupFactor = val;
            }
        }

        public void SetTotalPrice(double val)
        {
            if (TotalPrice != val)
            {
                TotalPrice = val;
            }
        }

        public void SetSellingPrice(double val)
        {
            if (SellingPrice != val)
            {
                SellingPrice = val;
            }
        }

        #endregion
        #region BOM Methods
        public void SetManuallyAddedPartList(List<EGSBomLineItem> value)
        {
            // The list is cleared and refilled rather than replaced. Passing the
            // ManuallyAddedParts list itself would leave it empty, because Clear empties it first.
            this.ManuallyAddedParts.Clear(); 
            this.ManuallyAddedParts.AddRange(value);
        }
        public List<EGSBomLineItem> GetBOMLineItems()
        {
            // Returns a new list with generated lines first and manual lines after; the line items
            // themselves are shared, not copied.
            List<EGSBomLineItem> tempBomLineIems = new List<EGSBomLineItem>();
            if (AutomaticallyGeneratedParts != null)
            {
                tempBomLineIems.AddRange(AutomaticallyGeneratedParts);

            }
            if (ManuallyAddedParts != null)
            {
                tempBomLineIems.AddRange(ManuallyAddedParts);
            }
            return tempBomLineIems;
        }

        public void AddNewPartManually()
        {
            // A blank row with quantity 1 and price 0; its empty name is what
            // CheckIfBlankBOMLineItemExists and DeleteEmptyBOMLineItem look for.
            this.ManuallyAddedParts.Add(new EGSBomLineItem("", "", 1, 0.00, true));
        }

        public void AddAutomaticParts(EGSBomLineItem newItem)
        {
            this.AutomaticallyGeneratedParts.Add(newItem);
        }

        public void RemoveManualItem(EGSBomLineItem itemToBeDeleted)
        {
            this.ManuallyAddedParts.Remove(itemToBeDeleted);
        }
        #endregion

        #region Default Values
        private void SetDefaultValues()
        {
            SetDiscount(0.0);
            SetIsRoundingupRequired(false);
            SetRoundingUpFactor(0);
            ManuallyAddedParts = new List<EGSBomLineItem>();

        }
        #endregion

        #region Save and Restore Memento

        public EGSBOMDetailsMemento SaveMemento()
        {
            Console.WriteLine("\nSaving current state\n");
            // The memento copies the list, but the line items are the same objects, so editing an
            // item afterwards also changes the saved state.
            return new EGSBOMDetailsMemento(this.Discount, this.IsRoundingupRequired, this.RoundingupFactor, this.ManuallyAddedParts);
        }

        public void RestoreMemento(EGSBOMDetailsMemento memento)
        {
            Console.WriteLine("\nRestoring previous state\n");
            // The setters are used, so the discount is clamped again. Prices are not recalculated
            // here; TotalPrice and SellingPrice keep their old values until CalculateBOMInternal
            // runs.
            SetDiscount(memento.Discount);
            SetIsRoundingupRequired(memento.IsRoundingupRequired);
            SetRoundingUpFactor(memento.RoundingupFactor);
            this.SetManuallyAddedPartList(memento.ManuallyAddedParts);
        }

        public void PostProcessSet()
        {
            // Null lists are replaced with empty ones before recalculating, since the calculation
            // clears and enumerates both.
            if(this.ManuallyAddedParts == null)
            {
                this.ManuallyAddedParts = new List<EGSBomLineItem>();
            }

            if(this.AutomaticallyGeneratedParts == null)
            {
                this.AutomaticallyGeneratedParts = new List<EGSBomLineItem>();
            }

            CalculateBOMInternal();
        }

        #endregion Save and Restore Memento


        #region BOM Calculations

        public void CalculateBOMInternal()
        {
            CalculateAutomaticallyGeneratedBOMLineItems();
          
            CalculateTotalPrice(GetBOMLineItems());
            CalculateSellingPrice();
        }

        public void CalculateTotalPrice(List<EGSBomLineItem> BomLineItems)
        {
            double total = 0.00;
            foreach (EGSBomLineItem lineItem in BomLineItems)
            {
                // NetPrice is quantity times unit price; an empty list gives a total of 0.
                total = total + lineItem.NetPrice;
            }
            SetTotalPrice(total);
        }

        public void CalculateAutomaticallyGeneratedBOMLineItems()
        {
            // Rebuilt from the document each time, so lines from an earlier calculation are dropped.
            this.AutomaticallyGeneratedParts.Clear();
            // Keys are spec ids and values are the panel count for each. Ids not found in the
            // current panel library are skipped and produce no line.
            var pcs = GarteBexApp.Instance().TheDocument.GetPanelIDTotalCountDic();
            bool isManual = false;

            foreach (var p in pcs)
            {
                EGSPanelSpec panel = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.GetPanelSpec(p.Key);

                if (panel != null)
                {
                    string partNumber = panel.PartNumber;
                    string partDescription = GetPanelDescription(panel);
                    int quantity = p.Value;
                    double unitPrice = panel.Cost;
                    // Each line uses the spec's part number and its cost as unit price, so a count
                    // of 4 at cost 250 gives a net price of 1000.
                    this.AddAutomaticParts(new EGSBomLineItem(partNumber, partDescription, quantity, unitPrice, isManual));
                }
            }
        }

        private string GetPanelDescription(EGSPanelSpec panel)
        {
            string uom = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.LengthUOM.ToString();
            // Dimensions are formatted with ToString in the current culture, each followed by the
            // library's length unit.
            return "Panel Name:" + panel.Name + "Panel has " + panel.Width.ToString() + uom + " width  " + panel.Height.ToString() +
                                          uom + " height " + panel.Thickness.ToString() + uom + " thickness.";
        }

        private double RoundingUpFunction(double SellingPrice)
        {
            double remainder = 0;
            if (RoundingupFactor != 0)
            {
                // Adds what is needed to reach the next multiple of the factor. With factor 50,
                // 1234.5 % 50 is 34.5, so 15.5 is added to give 1250. An exact multiple gives a
                // remainder equal to the factor, which is reset to 0.
                remainder = RoundingupFactor - (SellingPrice % RoundingupFactor);
                if (remainder >= RoundingupFactor)
                {
                    remainder = 0;
                }
            }

            return SellingPrice + remainder;

        }

        public void CalculateSellingPrice()
        {
            // Discount is a percentage, so a total of 200 with discount 15 gives 200 - 30 = 170.
            // The rounding branch does not also round to three decimals.
            double sellingPrice = TotalPrice - (TotalPrice * (Discount / 100.00));
            if (IsRoundingupRequired)
            {
                sellingPrice = RoundingUpFunction(sellingPrice);
            }
            else
            {
                sellingPrice = System.Math.Round(sellingPrice, 3);
            }

            SetSellingPrice(sellingPrice);

        }
        public bool CheckIfBlankBOMLineItemExists()
        {
            bool isBlankItemExist = false;
            foreach (EGSBomLineItem lineItem in ManuallyAddedParts)
            {
                // A name that is null, empty or only white space counts as blank; only manual
                // lines are checked.
                if (string.IsNullOrEmpty(lineItem.PartName) || string.IsNullOrWhiteSpace(lineItem.PartName))
                {
                    isBlankItemExist = true;
                    break;
                }
            }
            return isBlankItemExist;
        }
        public void DeleteEmptyBOMLineItem()
        {
            foreach (EGSBomLineItem lineItem in ManuallyAddedParts)
            {
                if (string.IsNullOrEmpty(lineItem.PartName) || string.IsNullOrWhiteSpace(lineItem.PartName))
                {
                    // Only the first blank line is removed per call. Breaking right after Remove
                    // also stops the foreach from going on over a changed list, which would throw.
                    ManuallyAddedParts.Remove(lineItem);
                    break;
                }
            }
        }

        #endregion BOM Calculations
    }
}
