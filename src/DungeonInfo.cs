/*
 * Holds a dungeon's id, cooltime, unlock state, boss name and rewards. Only the id and cooltime
 * are written to JSON, under the short keys "i" and "c".
 */
using Newtonsoft.Json;

public class DungeonInfo {

    /// <summary>
    /// When deserializing, the ignored fields get defaults: locked, an empty boss name and zero
    /// rewards.
    /// </summary>
    [JsonConstructor]
    public DungeonInfo(int dungeonId, int cooltime) : this(dungeonId, cooltime, false, string.Empty, 0, 0) { }

    public DungeonInfo(int dungeonId, int cooltime, bool unlocked, string bossName, int rewardGold, int rewardDiamond) {
        this.dungeonId = dungeonId;
        this.cooltime = cooltime;
        this.unlocked = unlocked;
        this.bossName = bossName;
        this.rewardGold = rewardGold;
        this.rewardDiamond = rewardDiamond;
    }

    [JsonProperty("i")]
    public int dungeonId { get; private set; }

    [JsonProperty("c")]
    public int cooltime { get; private set; }

    [JsonIgnore]
    public bool unlocked { get; private set; }

    [JsonIgnore]
    public string bossName { get; private set; }

    [JsonIgnore]
    public int rewardGold { get; private set; }

    [JsonIgnore]
    public int rewardDiamond { get; private set; }

    public override string ToString() {
        return string.Format("[DungeonInfo: dungeonId={0}, cooltime={1}, unlocked={2}, bossName={3}, rewardGold={4}, rewardDiamond={5}]", dungeonId, cooltime, unlocked, bossName, rewardGold, rewardDiamond);
    }

    /// <summary>
    /// A negative cooltime is stored as 0; for example, -5 becomes 0.
    /// </summary>
    public void SetCooltime(int cooltime) {
        if(cooltime < 0) {
            cooltime = 0;
        }

        this.cooltime = cooltime;
    }
}
