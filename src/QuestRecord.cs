/*
 * Quest row with type, criteria and diamond reward, keyed by id.
 */
using SimpleSQL;

public class QuestRecord
{
    [PrimaryKey]
    public int id { get; set; }
    public QuestType questType { get; set; }
    public int criteria { get; set; }
    public int rewardDia { get; set; }

    /// <summary>
    /// Renders every column as name=value pairs in bracketed text.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[QuestRecord: id={0}, questType={1}, criteria={2}, rewardDia={3}]",
            id, questType, criteria, rewardDia);
    }
}
