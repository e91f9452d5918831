/// <summary>
/// One wave of a stage or tower block. A wave id names the map prefab the wave is played on
/// ("Map{mapId}").
/// </summary>
public class WaveInfo
{
    public WaveInfo(int waveId)
    {
        this.mapId = waveId;
    }

    public int mapId { get; private set; }
}
