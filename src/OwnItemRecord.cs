/*
 * Owned item row with its level, keyed by item id, with short JSON names.
 */
using SimpleSQL;
using Newtonsoft.Json;

public class OwnItemRecord
{
    [JsonProperty("i")]
    [PrimaryKey]
    public int itemId { get; set; }
    [JsonProperty("l")]
    public int level { get; set; }
}
