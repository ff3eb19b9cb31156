/*
 * A titled text row, used for the terms (m_convention) and the help pages (m_help).
 */
using CSV;

public class GeneralCSVStructure : BaseCSVStructure
{
    [CsvColumn(CanBeNull = false)]
    public string title { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string description { get; set; }
}
