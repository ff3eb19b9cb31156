/*
 * One character: names, texts for the character list, download screen and PR orders, and the names of
 * its icons, illustration, model bundle and background.
 */
using CSV;

public class MCharacterCSVStructure : BaseCSVStructure
{
    [CsvColumn(CanBeNull = false)]
    public string name { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string cv_name { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string character_select_description { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string pr_description { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string dl_description { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string icon_name { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string icon_select_name { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string base_select_name { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string resource_name { get; set; }
    [CsvColumn(CanBeNull = true)]
    public string bg_image_resource_name { get; set; }
}
