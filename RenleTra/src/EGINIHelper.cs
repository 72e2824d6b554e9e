/*
 * Keeps key=value settings in memory, loaded from and saved to an INI file in the per-user
 * application folder. Open must run before any read, and SaveINIKey changes only memory until
 * Write rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RenleTra {
    public class EGINIHelper {
        Dictionary<String, String> m_Dict = new Dictionary<string, string>();

        public void Open()
        {
            var appFolder = EGEnvironment.GetEGSolarAppDataFolder();
            var filePath = Path.Combine(appFolder, "EGSolar.ini");
            if (File.Exists(filePath)) {
                // Lines without '=' are skipped, which drops the header that Write emits; each
                // line splits at its first '=', so values may contain '='. A repeated key, or
                // calling Open twice on one instance, makes Add throw.
                var lines = File.ReadAllLines(filePath).Where(x => x.Contains('='));
                foreach (var s in lines) {
                    var i = s.IndexOf('=');
                    var key = s.Substring(0, i);
                    var value = s.Substring(i + 1);
                    m_Dict.Add(key, value);
                }
            }
        }

        public void Write() {
            var appFolder = EGEnvironment.GetEGSolarAppDataFolder();
            var filePath = Path.Combine(appFolder, "EGSolar.ini");

            List<string> listENC = new List<String>();
            // The header line has no '=', so Open ignores it when the file is read back.
            listENC.Add("EGSolar INI File");

            foreach (KeyValuePair<string, string> key in this.m_Dict) {
                listENC.Add(String.Format("{0}={1}", key.Key, key.Value));
            }

            File.WriteAllLines(filePath, listENC);
        }

        public void SaveINIKey(string strkey, string val)
        {
            // The indexer adds a new key or replaces an existing value.
            m_Dict[strkey] = val;
        }

        public String GetINIKey(String strkey)
        {
            // A missing key yields an empty string rather than null.
            String val = "";
            if (m_Dict.ContainsKey(strkey))
            {
                m_Dict.TryGetValue(strkey, out val);
            }
            return val;
        }

        /// <summary>
        /// These two properties return key names, not stored values; pass them to GetINIKey or
        /// SaveINIKey.
        /// </summary>
        internal String User { get { return "User"; } }

        public String PVWattsAPIKey { get { return "PVWattsAPIKey"; } }
    }
}
