/// <summary>
/// An immutable carrier of a dungeon's id, boss name and stage number, used to fill one dungeon
/// page.
/// </summary>
public class DungeonPageInfo
{
	public int dungeonId { get; private set; }

	public string bossName { get; private set; }

	public int stageNum { get; private set; }

	public DungeonPageInfo(int dungeonId, string bossName, int stageNum)
	{
		this.dungeonId = dungeonId;
		this.bossName = bossName;
		this.stageNum = stageNum;
	}
}
