using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace VALTETIA.CommandLine
{
    /// <summary>
    /// Sets the switches of a target object from a whole command line, such as
    /// Environment.CommandLine, whose first word is the program itself.
    /// </summary>
    public class CommandLineParser
    {
        private readonly string commandLine;
        private readonly object target;

        public CommandLineParser(string commandLine, object target)
        {
            this.commandLine = commandLine;
            this.target = target;
        }

        /// <summary>
        /// Sets each named switch's property to true. Returns false, having set nothing, when a
        /// word is no switch of the target; names are matched without regard to case.
        /// </summary>
        public bool Parse()
        {
            var switches = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var property in target.GetType().GetProperties())
            {
                var attribute = (CommandLineSwitchAttribute)Attribute.GetCustomAttribute(property, typeof(CommandLineSwitchAttribute));
                if (attribute != null)
                {
                    switches[attribute.Name] = property;
                }
            }

            var found = new List<PropertyInfo>();
            var words = Split(commandLine);
            for (var i = 1; i < words.Count; i++)
            {
                var word = words[i];
                PropertyInfo property;
                if (word.Length < 2 || (word[0] != '/' && word[0] != '-') || !switches.TryGetValue(word.Substring(1), out property))
                {
                    return false;
                }

                found.Add(property);
            }

            foreach (var property in found)
            {
                property.SetValue(target, true, null);
            }

            return true;
        }

        /// <summary>
        /// Splits at white space outside double quotes; the quotes themselves are dropped.
        /// </summary>
        private static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            var quoted = false;
            var inWord = false;
            foreach (var c in line ?? string.Empty)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    inWord = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (inWord)
                    {
                        words.Add(word.ToString());
                        word.Clear();
                        inWord = false;
                    }
                }
                else
                {
                    word.Append(c);
                    inWord = true;
                }
            }

            if (inWord)
            {
                words.Add(word.ToString());
            }

            return words;
        }
    }
}
