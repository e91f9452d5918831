/// <summary>
/// Shield row adding shield HP and recovery per second, both tagged Common.
/// </summary>
public class ShieldRecord : BaseItemRecord {
    [ItemSpec(GradeType.Common)]
    public float shieldHp { get; set; }


    [ItemSpec(GradeType.Common)]
    public float recoveryPerSec { get; set; }
}
