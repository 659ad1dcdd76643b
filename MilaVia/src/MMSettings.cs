/*
 * Reads the whole INI file into nested dictionaries once and answers reads from memory, but
 * rewrites the entire file after every single change. Integers are stored as decimal text and
 * parsed back on read.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MilaVia.Classes
{
    /// <summary>
    /// Values by section and key, kept in an INI file that is written again after each change.
    /// </summary>
    public class MMSettings
    {
        private string fileName;
        private Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();

        public MMSettings(string fileName)
        {
            this.fileName = fileName;
            // A missing file gives empty settings, and the file is first created by the next Set
            // call.
            if (!File.Exists(fileName))
                return;

            Dictionary<string, string> section = null;
            foreach (string line in File.ReadAllLines(fileName))
            {
                // Lines before any section header are dropped, as are blank lines and lines
                // starting with '=', since the key needs at least one character.
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = GetSection(line.Substring(1, line.Length - 2));
                }
                else if (section != null && line.IndexOf('=') > 0)
                {
                    // The split is at the first '=', so "Text=a=b" gives key "Text" and value
                    // "a=b"; no whitespace is trimmed, and a repeated key keeps its last value.
                    int separator = line.IndexOf('=');
                    section[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }
        }

        private Dictionary<string, string> GetSection(string name)
        {
            if (!this.sections.ContainsKey(name))
                this.sections[name] = new Dictionary<string, string>();
            return this.sections[name];
        }

        public string GetStringValue(string section, string key, string defaultValue)
        {
            string value;
            // An unknown section gives the default without being created.
            if (this.sections.ContainsKey(section) && this.sections[section].TryGetValue(key, out value))
                return value;
            return defaultValue;
        }

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        public void SetStringValue(string section, string key, string value)
        {
            // Removing still creates the section, so an empty header can be written.
            if (value == null)
                GetSection(section).Remove(key);
            else
                GetSection(section)[key] = value;
            Save();
        }

        /// <summary>
        /// A stored value that is no number gives the default.
        /// </summary>
        public int GetIntValue(string section, string key, int defaultValue)
        {
            int value;
            // A missing key reaches TryParse as null and also gives the default.
            if (Int32.TryParse(GetStringValue(section, key, null), out value))
                return value;
            return defaultValue;
        }

        public void SetIntValue(string section, string key, int value)
        {
            SetStringValue(section, key, value.ToString());
        }

        private void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, Dictionary<string, string>> section in this.sections)
            {
                lines.Add("[" + section.Key + "]");
                foreach (KeyValuePair<string, string> value in section.Value)
                    lines.Add(value.Key + "=" + value.Value);
            }
            File.WriteAllLines(this.fileName, lines.ToArray());
        }
    }
}
