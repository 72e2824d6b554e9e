using System;

namespace GarteBex
{
    /// <summary>
    /// Provides energy values computed by SAM/NREL for an Array
    /// \ingroup EACProject
    /// </summary>
    public class EGProjectEnergyMonthlyData
    {
        /// <summary>
        /// Array Name
        /// </summary>
        public string ArrayName { get; set; }
        /// <summary>
        /// Energy for January month
        /// </summary>
        public Decimal JanData { get; set; }
        /// <summary>
        /// Energy for February month
        /// </summary>
        public Decimal FebData { get; set; }
        /// <summary>
        /// Energy for March month
        /// </summary>
        public Decimal MarData { get; set; }
        /// <summary>
        /// Energy for April month
        /// </summary>
        public Decimal AprData { get; set; }
        /// <summary>
        /// Energy for May month.
        /// </summary>
        public Decimal MayData { get; set; }
        /// <summary>
        /// Energy for June month
        /// </summary>
        public Decimal JunData { get; set; }
        /// <summary>
        /// Energy for July month
        /// </summary>
        public Decimal JulData { get; set; }
        /// <summary>
        /// Energy for August month
        /// </summary>
        public Decimal AugData { get; set; }
        /// <summary>
        /// Energy for September month
        /// </summary>
        public Decimal SepData { get; set; }
        /// <summary>
        /// Energy for October month
        /// </summary>
        public Decimal OctData { get; set; }
        /// <summary>
        /// Energy for November month
        /// </summary>
        public Decimal NovData { get; set; }
        /// <summary>
        /// Energy for December month
        /// </summary>
        public Decimal DecData { get; set; }
        /// <summary>
        /// Sum of energy across months
        /// </summary>
        public Decimal Total { get; set; }
    }
}
