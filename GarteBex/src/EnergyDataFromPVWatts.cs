using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace EGEnergySimulation
{
    /// <summary>
    /// Monthly solar radiation, DC and AC energy of one array from NREL's PVWatts v6 XML service.
    /// The constructor asks the service synchronously. The base URL is NREL's unless the
    /// environment variable PVWATTS_URL names another.
    /// </summary>
    public class EnergyDataFromPVWatts
    {
        public static string BaseURL => Environment.GetEnvironmentVariable("PVWATTS_URL") ?? "https://developer.nrel.gov/api/pvwatts/v6.xml";

        public EnergyDataFromPVWatts(string apiKey, double lat, double lon, double size_kW, double azimuth, double tilt,
            int module_type, int arraytype, double system_losses, double dc_ac_ratio, double inv_eff)
        {
            string url = string.Format(CultureInfo.InvariantCulture,
                "{0}?api_key={1}&lat={2}&lon={3}&system_capacity={4}&azimuth={5}&tilt={6}&module_type={7}&array_type={8}&losses={9}&dc_ac_ratio={10}&inv_eff={11}",
                BaseURL, Uri.EscapeDataString(apiKey ?? ""), lat, lon, size_kW, azimuth, tilt, module_type, arraytype, system_losses, dc_ac_ratio, inv_eff);
            try
            {
                using (var client = new WebClient())
                {
                    PVWattOutputXMLData = client.DownloadString(url);
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // The service reports a refused request (a bad key, say) in the body of the error reply.
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    PVWattOutputXMLData = reader.ReadToEnd();
                }
            }

            XElement root = XDocument.Parse(PVWattOutputXMLData).Root;
            XElement errors = root.Element("errors");
            Errors = errors == null ? "" : (errors.HasElements ? string.Join("\n", errors.Elements().Select(x => x.Value)) : errors.Value);
            XElement outputs = root.Element("outputs");
            SolarRadiationMonthly = GetMonthly(outputs, "solrad_monthly");
            SolarDCMonthly = GetMonthly(outputs, "dc_monthly");
            SolarACMonthly = GetMonthly(outputs, "ac_monthly");
        }

        private static List<decimal> GetMonthly(XElement outputs, string name)
        {
            XElement data = outputs?.Element(name);
            if (data == null)
            {
                return new List<decimal>();
            }
            return data.Elements().Select(x => decimal.Parse(x.Value, NumberStyles.Float, CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// The error texts of the reply, one a line; empty when the request succeeded.
        /// </summary>
        public string Errors { get; private set; }

        /// <summary>
        /// The whole XML reply.
        /// </summary>
        public string PVWattOutputXMLData { get; private set; }

        public List<decimal> SolarRadiationMonthly { get; private set; }

        public List<decimal> SolarDCMonthly { get; private set; }

        public List<decimal> SolarACMonthly { get; private set; }
    }
}
