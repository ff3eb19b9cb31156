/*
 * Marks a property of a CSV row class. Name is the header of its column (the property name when
 * empty), and CanBeNull false makes an empty cell or a missing column an error.
 */
using System;

namespace CSV
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class CsvColumnAttribute : Attribute
    {
        public string Name { get; set; }
        public bool CanBeNull { get; set; }

        public CsvColumnAttribute()
        {
            CanBeNull = true;
        }
    }
}
