/*
 * One NG word that names and texts may not contain.
 */
using CSV;

public class MNgWordCSVStructure : BaseCSVStructure
{
    [CsvColumn(CanBeNull = false)]
    public string name { get; set; }
}
