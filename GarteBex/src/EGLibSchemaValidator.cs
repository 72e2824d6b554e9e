/*
 * Checks the lines of a panel-library CSV and, when they pass, builds an EGLibraryInfo from them.
 * The first five lines must be name,value pairs in SchemaMap order, the sixth must be the exact
 * column header, and the lines after it are panel rows. ValidateCSVSchema runs both extractors
 * against one shared error list, so all problems found are reported together. CurrentLibraryInfo
 * is assigned only when that list comes back empty, so callers should read it only in that case.
 */
namespace GarteBex
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Globalization;
    /// <summary>
    /// Validates schema of panel CSVs
    /// </summary>
    class EGLibSchemaValidator
    {
        /// <summary>
        /// Position in this list is also the expected line: the key of pair i must head line i, and
        /// its value is stored at libProperties[i]. This is why indexes 2 to 4 are later parsed as
        /// unit names.
        /// </summary>
        internal IEnumerable<KeyValuePair<string, EGError>> SchemaMap = new List<KeyValuePair<string, EGError>>
        {
            new KeyValuePair<string, EGError>("ManufacturerName", EGError.ManufacturerNameNotFound),
            new KeyValuePair<string, EGError>("Currency", EGError.CurrencyNotFound),
            new KeyValuePair<string, EGError>("UOMLength", EGError.UOMLengthNotFound),
            new KeyValuePair<string, EGError>("UOMWeight", EGError.UOMWeightNotFound),
            new KeyValuePair<string, EGError>("UOMCapacity", EGError.UOMCapacityNotFound)
        };

        /// <summary>
        /// Zero based index for column headers.
        /// </summary>
        internal int ColumnHeadersIndex => 5;

        private string ColumnHeaderString { get { return "PanelName,Width,Height,Thickness,IncidentAngleRange,Capacity,Weight,PartNumber,Cost"; } }

        /// <summary>
        /// Location of modeling parameters in the given CSV data.
        /// </summary>
        private int ParameterLocation => 0;

        /// <summary>
        /// Location of paramter value in CSV data.
        /// </summary>
        internal int ParameterValueLocation => 1;

        /// <summary>
        /// Library info computed after validation
        /// </summary>
        internal EGLibraryInfo CurrentLibraryInfo { get; private set; }

        /// <summary>
        /// Checks each of the first five lines independently, so a file with two wrong parameters
        /// yields two errors, and the slots for failed checks stay null. Example: "Currency,USD" on
        /// the second line matches the second key and stores "USD" in slot 1; columns after the
        /// value are ignored. A file with fewer than five lines throws IndexOutOfRangeException
        /// here, which ValidateCSVSchema catches.
        /// </summary>
        private string[] ValidateAndExtractLibInfoParameters(string[] csvData, List<EGError> errorInfo)
        {
            string[] libProperties = new string[5];
            int index = 0;
            foreach (var sch in this.SchemaMap)
            {
                // A line with no comma makes index 1 throw; ValidateCSVSchema catches this and
                // reports the file as incorrect.
                string[] conts = csvData[index].Split(',');
                string strVal = conts[ParameterValueLocation];
                if(conts[ParameterLocation] != sch.Key || string.IsNullOrWhiteSpace(strVal))
                {
                    errorInfo.Add(sch.Value);
                }
                else
                {
                    libProperties[index] = strVal;
                }
                ++index;
            }
            return libProperties;
        }

        private IEnumerable<EGSPanelSpec> ValidateAndExtractPanelSpecs(IEnumerable<string> csvData, List<EGError>errorInfo)
        {
            List<EGSPanelSpec> specs = new List<EGSPanelSpec>();
            try
            {
                // The header must match character for character, with no spaces or extra columns.
                // An empty sequence gives null here and so IncorrectPanelData, while a header with
                // no rows after it yields an empty list and no error.
                if (csvData.FirstOrDefault() == ColumnHeaderString)
                {
                    foreach (var eachLine in csvData.Skip(1))
                    {
                        string[] contents = eachLine.Split(',');
                        if (contents!= null)
                        {
                            string pNam = contents[0];
                            // Parsed with a decimal point whatever the machine's culture. Any bad
                            // number or short row stops the whole table with one
                            // PanelSpecsNotInCorrectFormat.
                            double width = Convert.ToDouble(contents[1], CultureInfo.InvariantCulture);    
                            double len = Convert.ToDouble(contents[2], CultureInfo.InvariantCulture);
                            double thick = Convert.ToDouble(contents[3], CultureInfo.InvariantCulture);
                            double iar = Convert.ToDouble(contents[4], CultureInfo.InvariantCulture);
                            double cap = Convert.ToDouble(contents[5], CultureInfo.InvariantCulture);
                            double weig = Convert.ToDouble(contents[6], CultureInfo.InvariantCulture);
                            string pN = contents[7];
                            double cost = Convert.ToDouble(contents[8], CultureInfo.InvariantCulture);
                            // Columns after the ninth are ignored.
                            specs.Add(new EGSPanelSpec(pNam, width, 
                                len, thick, iar, 
                                cap, weig, pN, cost));
                        }
                    }
                }
                else
                {
                    errorInfo.Add(EGError.IncorrectPanelData);
                }
            }
            catch (Exception)
            {
                // Rows parsed before the failing one are still returned, but the added error keeps
                // ValidateCSVSchema from using them.
                errorInfo.Add(EGError.PanelSpecsNotInCorrectFormat);
            }
            return specs;
        }

        internal IEnumerable<EGError> ValidateCSVSchema(string[] csvData)
        {
            List<EGError> errorInfo = new List<EGError>();
            try
            {
                string[] libProperties = this.ValidateAndExtractLibInfoParameters(csvData, errorInfo);
                // Skipping the five parameter lines leaves the column header first, as
                // ValidateAndExtractPanelSpecs expects.
                var pSpecs = ValidateAndExtractPanelSpecs(csvData.Skip(this.ColumnHeadersIndex),
                    errorInfo);
                // CurrentLibraryInfo is set only when there are no errors. A file that fails in a
                // way not listed above, such as an unknown unit name, gives IncorrectPanelData.
                if (!errorInfo.Any())
                {
                    // This Enum.Parse overload is case-sensitive, and it also accepts a digit
                    // string, converting it to that numeric value.
                    UOMLength uomL = (UOMLength)Enum.
                        Parse(typeof(UOMLength), libProperties[2]);
                    UOMWeight uomW = (UOMWeight)Enum.
                        Parse(typeof(UOMWeight), libProperties[3]);
                    UOMCapacity uomC = (UOMCapacity)Enum.
                        Parse(typeof(UOMCapacity), libProperties[4]);
                    this.CurrentLibraryInfo = new EGLibraryInfo(libProperties[0],
                        libProperties[1], uomL, uomW, uomC, pSpecs);
                }
            }
            catch (Exception)
            {
                errorInfo.Add(EGError.IncorrectPanelData);
            }
            return errorInfo;
        }
    }
}
