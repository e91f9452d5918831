/// <summary>
/// Necklace row adding a bonus gold stat tagged with the Common grade.
/// </summary>
public class NecklaceRecord : BaseItemRecord {
	[ItemSpec(GradeType.Common)]
	public float bonusGold { get; set; }
}
