/*
 * Base of the master-data rows: every table keys its rows by the id column.
 */
namespace CSV
{
    public class BaseCSVStructure
    {
        /// <summary>ID</summary>
        [CsvColumn(CanBeNull = false)]
        public int id { get; set; }
    }
}
