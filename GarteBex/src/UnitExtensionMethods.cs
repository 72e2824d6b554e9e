/*
 * Maps the names Millimeters, Centimeters, Meters and Inches to UOMLength values. Any other name,
 * including null, falls back to millimeters.
 */
using RenleTra;
using System;

namespace GarteBex
{
   public static class UnitExtensionMethods
    {
        public static UOMLength GetUOMFromName(String name)
        {
            UOMLength uom = UOMLength.mm;
            switch (name)
            {
                case "Millimeters":
                    uom = UOMLength.mm;
                    break;
                case "Centimeters":
                    uom = UOMLength.cm;
                    break;
                case "Meters":
                    uom = UOMLength.m;
                    break;
                case "Inches":
                    uom = UOMLength.inch;
                    break;
            }
            return uom;
        }
    }
}
