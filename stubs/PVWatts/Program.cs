// Stand-in for NREL's PVWatts v6 XML web service (the GET that EGEnergySimulation.EnergyDataFromPVWatts
// sends). Run it with a port (`mono PVWatts.exe 8090`) and set PVWATTS_URL=http://127.0.0.1:8090/ ; tests
// call StandIn.Start(port) in-process. It is not NREL's model: no weather data, a clear sky computed from
// sun geometry for the site and the array's tilt and azimuth.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace PVWatts
{
    public static class StandIn
    {
        static readonly int[] DaysInMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
        // A representative day (day of the year) for each month.
        static readonly int[] MonthDay = { 17, 47, 75, 105, 135, 162, 198, 228, 258, 288, 318, 344 };

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0], CultureInfo.InvariantCulture);
            Start(port);
            Console.WriteLine("PVWatts stand-in listening on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on http://127.0.0.1:port/ (any path) until the returned listener is stopped.</summary>
        public static HttpListener Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                int status;
                byte[] body = Encoding.UTF8.GetBytes(Answer(ctx.Request.QueryString, out status));
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>The XML reply to one query, and its HTTP status.</summary>
        public static string Answer(NameValueCollection query, out int status)
        {
            var errors = new List<string>();
            Func<string, double> number = name =>
            {
                double v;
                if (!double.TryParse(query[name], NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                {
                    errors.Add(name + " must be a number");
                }
                return v;
            };
            if (string.IsNullOrEmpty(query["api_key"]))
            {
                errors.Add("api_key is missing");
            }
            double lat = number("lat"), capacity = number("system_capacity"), azimuth = number("azimuth"),
                tilt = number("tilt"), losses = number("losses"), invEff = number("inv_eff");
            if (lat < -90 || lat > 90)
            {
                errors.Add("lat must be from -90 to 90");
            }
            var response = new XElement("response", new XElement("errors", errors.Select(e => new XElement("error", e))));
            if (errors.Any())
            {
                status = string.IsNullOrEmpty(query["api_key"]) ? 403 : 422;
                return response.ToString();
            }

            double[] solrad = MonthlyPlaneOfArrayIrradiance(lat, tilt, azimuth);
            double[] dc = solrad.Select((s, m) => s * DaysInMonth[m] * capacity * (1 - losses / 100)).ToArray();
            double[] ac = dc.Select(d => d * invEff / 100).ToArray();
            response.Add(new XElement("outputs", Monthly("solrad_monthly", solrad), Monthly("dc_monthly", dc), Monthly("ac_monthly", ac)));
            status = 200;
            return response.ToString();
        }

        static XElement Monthly(string name, double[] values)
        {
            return new XElement(name, values.Select(v => new XElement("value", Math.Round(v, 3).ToString(CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// Clear-sky irradiance on the array plane in kWh/m2/day for the representative day of each month:
        /// the hour angle steps through the day, the sun direction follows from declination and latitude,
        /// and beam, sky diffuse and ground-reflected light fall on a plane tilted by tilt degrees toward
        /// azimuth (degrees clockwise from north).
        /// </summary>
        static double[] MonthlyPlaneOfArrayIrradiance(double latDeg, double tiltDeg, double azimuthDeg)
        {
            const double stepHours = 0.1, albedo = 0.2;
            double lat = Rad(latDeg), tilt = Rad(tiltDeg), azimuth = Rad(azimuthDeg);
            // Plane normal in east, north, up.
            double nE = Math.Sin(tilt) * Math.Sin(azimuth), nN = Math.Sin(tilt) * Math.Cos(azimuth), nU = Math.Cos(tilt);
            var result = new double[12];
            for (int m = 0; m < 12; m++)
            {
                int day = MonthDay[m];
                double decl = Rad(23.45 * Math.Sin(Rad(360.0 * (284 + day) / 365)));
                double extraterrestrial = 1367 * (1 + 0.033 * Math.Cos(Rad(360.0 * day / 365))); // W/m2
                double wh = 0;
                for (int i = 0; i < 24 / stepHours; i++)
                {
                    double hourAngle = Rad(15 * (-12 + (i + 0.5) * stepHours)); // negative before solar noon
                    // Sun direction in east, north, up.
                    double sE = -Math.Cos(decl) * Math.Sin(hourAngle);
                    double sN = Math.Sin(decl) * Math.Cos(lat) - Math.Cos(decl) * Math.Sin(lat) * Math.Cos(hourAngle);
                    double sU = Math.Sin(decl) * Math.Sin(lat) + Math.Cos(decl) * Math.Cos(lat) * Math.Cos(hourAngle);
                    if (sU <= 0)
                    {
                        continue; // sun below the horizon
                    }
                    double elevationDeg = Math.Asin(sU) * 180 / Math.PI;
                    double airMass = 1 / (sU + 0.50572 * Math.Pow(elevationDeg + 6.07995, -1.6364));
                    double beamNormal = extraterrestrial * Math.Pow(0.7, Math.Pow(airMass, 0.678));
                    double diffuseHorizontal = 0.1 * beamNormal;
                    double globalHorizontal = beamNormal * sU + diffuseHorizontal;
                    double cosIncidence = Math.Max(0, sE * nE + sN * nN + sU * nU);
                    wh += (beamNormal * cosIncidence + diffuseHorizontal * (1 + nU) / 2 + albedo * globalHorizontal * (1 - nU) / 2) * stepHours;
                }
                result[m] = wh / 1000;
            }
            return result;
        }

        static double Rad(double deg)
        {
            return deg * Math.PI / 180;
        }
    }
}
