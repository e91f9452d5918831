/*
 * Dungeon row tying a boss to a stage, with diamond and gold rewards and a cooldown in seconds.
 */
using SimpleSQL;

public class DungeonRecord
{
    [PrimaryKey]
    public int id { get; set; }
    public BossId bossId { get; set; }
    public int stageNum { get; set; }
    public int rewardDiamond { get; set; }
    public int rewardGold { get; set; }
    public int cooltimeSec { get; set; }

    /// <summary>
    /// Renders every column as name=value pairs in bracketed text.
    /// </summary>
    public override string ToString()
    {
        return string.Format(
            "[DungeonRecord: id={0}, bossId={1}, stageNum={2}, rewardDiamond={3}, rewardGold={4}, cooltimeSec={5}]",
            id, bossId, stageNum, rewardDiamond, rewardGold, cooltimeSec);
    }
}
