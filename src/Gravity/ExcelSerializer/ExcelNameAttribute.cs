using System;

namespace Gravity.ExcelSerializer
{
    /// <summary>
    /// The name by which the designers' table writes an enum member (or a field).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class ExcelNameAttribute : Attribute
    {
        public string Name { get; private set; }

        public ExcelNameAttribute(string name)
        {
            Name = name;
        }
    }
}
