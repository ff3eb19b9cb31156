/*
 * One gift item: name, price in coins, the most a player may hold, and its icon name.
 */
using CSV;

public class MGiftItemCSVStructure : BaseCSVStructure
{
    [CsvColumn(CanBeNull = false)]
    public string name { get; set; }
    [CsvColumn(CanBeNull = false)]
    public int price { get; set; }
    [CsvColumn(CanBeNull = false)]
    public int max_num { get; set; }
    [CsvColumn(CanBeNull = false)]
    public string resource_name { get; set; }
}
