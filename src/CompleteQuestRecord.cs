/*
 * Quest state row, keyed by quest id, with one-letter JSON names.
 */
using SimpleSQL;
using Newtonsoft.Json;

public class CompleteQuestRecord
{
    [JsonProperty("i")]
    [PrimaryKey]
    public int questId { get; set; }
    [JsonProperty("s")]
    public QuestState state { get; set; }
}
