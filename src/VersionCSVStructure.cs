/*
 * Describes one entry of a version table: id, name, size, integer flags for asset bundle and CSV,
 * and a hash, with every column allowed to be empty.
 */
using CSV;

public class VersionCSVStructure
{
    [CsvColumn(CanBeNull = true)]
    public string ID { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string FileName { get; set; }
    [CsvColumn(CanBeNull = true)]
    public int FileSize { get; set; }
    [CsvColumn(CanBeNull = true)]
    public int IsAssetBundle { get; set; }
    [CsvColumn(CanBeNull = true)]
    public int IsCSV { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string HashCode { get; set; }
}
