using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PosServer
{
    /// <summary>
    /// Reads and writes key=value lines under [section] headers of a plain INI file.
    /// Section and key names are matched without regard to case.
    /// </summary>
    public static class SIIniFile
    {
        /// <summary>
        /// The key's value, or def when the file, the section or the key is missing.
        /// </summary>
        public static string GetLocalSysParam(string section, string key, string def, string path)
        {
            List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            int sectionLine, keyLine;
            Find(lines, section, key, out sectionLine, out keyLine);
            return keyLine < 0 ? def : lines[keyLine].Substring(lines[keyLine].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Sets the key's value, adding the key, the section or the file when missing.
        /// </summary>
        public static void SetLocalSysParam(string section, string key, string value, string path)
        {
            List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            int sectionLine, keyLine;
            Find(lines, section, key, out sectionLine, out keyLine);
            if (keyLine >= 0)
            {
                lines[keyLine] = key + "=" + value;
            }
            else if (sectionLine >= 0)
            {
                lines.Insert(sectionLine + 1, key + "=" + value);
            }
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// The line of the first [section] header and of the key under it; -1 where there is none.
        /// </summary>
        static void Find(List<string> lines, string section, string key, out int sectionLine, out int keyLine)
        {
            sectionLine = -1;
            keyLine = -1;
            bool inSection = false;
            for (int k = 0; k < lines.Count; k++)
            {
                string line = lines[k].Trim();
                if (line.StartsWith("["))
                {
                    inSection = string.Equals(line.Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection && sectionLine < 0)
                    {
                        sectionLine = k;
                    }
                }
                else if (inSection && line.Contains("=")
                    && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    keyLine = k;
                    return;
                }
            }
        }
    }
}
