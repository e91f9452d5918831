/// <summary>
/// Armor row adding defense and bonus HP, each tagged with a GradeType.
/// </summary>
public class ArmorRecord : BaseItemRecord {
	[ItemSpec(GradeType.Common)]
	public int defense { get; set; }

	[ItemSpec(GradeType.Rare)]
	public float bonusHp { get; set; }
}
