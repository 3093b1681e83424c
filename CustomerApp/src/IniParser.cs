using System;
using System.Collections.Generic;
using System.IO;

namespace CustomerApp
{
    /// <summary>
    /// Reads an INI file: [section] lines and key=value lines; blank lines and ; comments are
    /// skipped. Section and key names are matched regardless of case.
    /// </summary>
    public class IniParser
    {
        private Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public IniParser(string path)
        {
            string section = "";
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                }
                else if (line.IndexOf('=') > 0)
                {
                    int equals = line.IndexOf('=');
                    settings[section + "\n" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }

        /// <summary>
        /// The value of key in section, or null where either is missing.
        /// </summary>
        public string GetSetting(string section, string key)
        {
            string value;
            return settings.TryGetValue(section + "\n" + key, out value) ? value : null;
        }
    }
}
