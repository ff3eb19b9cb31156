/*
 * Marks a property of a CSV row class: CanBeNull false makes an empty cell or a missing column an
 * error.
 */
using System;

namespace CSV
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CsvColumnAttribute : Attribute
    {
        public bool CanBeNull { get; set; }

        public CsvColumnAttribute()
        {
            CanBeNull = true;
        }
    }
}
