/*
 * Stage row keyed by stage id, holding its map ids as one string.
 */
using SimpleSQL;

public class StageRecord
{
    [PrimaryKey]
    public int stageId { get; set; }
    public string mapIds { get; set; }

    public override string ToString()
    {
        return string.Format("[StageRecord: stageId={0}, mapIds={1}]", stageId, mapIds);
    }
}
