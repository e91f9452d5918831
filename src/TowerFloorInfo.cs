/// <summary>
/// One floor of the soul tower: the reward for clearing it, the wave fought on it (an enemy map id
/// on monster floors, a BossId value on boss floors) and the stage number whose enemy strength the
/// floor uses.
/// </summary>
public class TowerFloorInfo
{
    public const int lastFloor = 200;

    public TowerFloorInfo(int floor, WealthType rewardType, int rewardCount, WaveType waveType, int waveId, int stage)
    {
        this.floor = floor;
        this.rewardType = rewardType;
        this.rewardCount = rewardCount;
        this.waveType = waveType;
        this.waveId = waveId;
        this.stage = stage;
    }

    public int floor { get; private set; }
    public WealthType rewardType { get; private set; }
    public int rewardCount { get; private set; }
    public WaveType waveType { get; private set; }
    public int waveId { get; private set; }
    public int stage { get; private set; }
}
