namespace GarteBex
{
    /// <summary>
    /// Defines error conditions
    /// </summary>
    public enum EGError
    {
        /// <summary>
        /// No error
        /// </summary>
        NoError,
        /// <summary>
        /// Manufactuer name not found.
        /// </summary>
        ManufacturerNameNotFound,
        /// <summary>
        /// Currency Unit not found.
        /// </summary>
        CurrencyNotFound,
        /// <summary>
        /// Length unit not found.
        /// </summary>
        UOMLengthNotFound,
        /// <summary>
        /// Weight unit not found.
        /// </summary>
        UOMWeightNotFound,
        /// <summary>
        /// Capacity unit not found.
        /// </summary>
        UOMCapacityNotFound,
        /// <summary>
        /// Panel specifications not in correct format
        /// </summary>
        PanelSpecsNotInCorrectFormat,
        /// <summary>
        /// Panel data not in correct format.
        /// </summary>
        IncorrectPanelData,
        /// <summary>
        /// Panel library already imported
        /// </summary>
        PanelLibraryAlreadyImported,
        /// <summary>
        /// CSV file already in use
        /// </summary>
        PanelDataCSVAlreadyInUse
    };

    /// <summary>
    /// Maps each EGError to the user message that is shown and joined by newlines in the library
    /// manager.
    /// </summary>
    public static class EGErrorExtensionMethods
    {
        /// <summary>
        /// Returns the error string.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string ToMessage(this EGError e)
        {
            // NoError, and any value outside the enum, map to an empty message.
            string message = "";
            switch (e)
            {
                case EGError.NoError:
                    message = "";
                    break;
                case EGError.ManufacturerNameNotFound:
                    message = "Manufacturer name not found";
                    break;
                case EGError.CurrencyNotFound:
                    message = "Currency name not found";
                    break;
                case EGError.UOMLengthNotFound:
                    message = "UOMLength not found";
                    break;
                case EGError.UOMWeightNotFound:
                    message = "UOMWeight not found";
                    break;
                case EGError.UOMCapacityNotFound:
                    message = "UOMCapacity not found";
                    break;
                case EGError.PanelSpecsNotInCorrectFormat:
                    message = "Panel spec data is not in correct format";
                    break;
                case EGError.IncorrectPanelData:
                    message = "Incorrect panel data";
                    break;
                case EGError.PanelLibraryAlreadyImported:
                    message = "Panel library already imported";
                    break;
                case EGError.PanelDataCSVAlreadyInUse:
                    message = "Panel data CSV already in use";
                    break;
                default:
                    break;
            }
            return message;
        }
    }
}
