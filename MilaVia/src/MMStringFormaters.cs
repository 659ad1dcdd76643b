using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MilaVia.Classes
{
    /// <summary>
    /// The placeholders of a name pattern. A pattern names them as [%name%], or with arguments as
    /// [%name;argument;...%].
    /// </summary>
    public class MMStringFormaters : List<MMStringFormater>
    {
        private static readonly Regex placeholder = new Regex(@"\[%(.*?)%\]");

        public MMStringFormaters()
        {
        }

        /// <summary>
        /// Replaces each placeholder by its formater's text. A placeholder with an unknown name
        /// stays as written.
        /// </summary>
        public string FormatString(string format, object sender)
        {
            if (String.IsNullOrEmpty(format))
                return format;

            return placeholder.Replace(format, delegate(Match match)
            {
                string[] parts = match.Groups[1].Value.Split(';');
                List<object> arguments = new List<object>();
                for (int i = 1; i < parts.Length; i++)
                    arguments.Add(parts[i]);

                foreach (MMStringFormater formater in this)
                {
                    if (formater.Name == parts[0])
                        return formater.GetValue(match.Value, arguments, sender);
                }
                return match.Value;
            });
        }

        /// <summary>
        /// The date and time now, in the format given as the first argument.
        /// </summary>
        public string GetFormatedDateTime(string parameter, IList<object> arguments, object sender)
        {
            if (arguments != null && arguments.Count > 0)
                return DateTime.Now.ToString(arguments[0].ToString());
            return DateTime.Now.ToString();
        }
    }
}
