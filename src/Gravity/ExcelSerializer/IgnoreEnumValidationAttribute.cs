using System;

namespace Gravity.ExcelSerializer
{
    /// <summary>
    /// Marks an enum whose table values are not checked against its member names
    /// (flag enums that are combined, result codes that no table writes).
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
    public class IgnoreEnumValidationAttribute : Attribute
    {
    }
}
