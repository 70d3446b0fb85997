using System;

namespace VALTETIA.CommandLine
{
    /// <summary>
    /// Marks a bool property as a command-line switch: "/Name" or "-Name" sets it to true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CommandLineSwitchAttribute : Attribute
    {
        public CommandLineSwitchAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }
    }
}
