/// <summary>
/// Weapon row with two damage stats tagged Common, and critical chance and damage tagged Epic.
/// </summary>
public class WeaponRecord : BaseItemRecord {
	[ItemSpec(GradeType.Common)]
	public float damage1 { get; set; }

	[ItemSpec(GradeType.Common)]
	public float damage2 { get; set; }

	[ItemSpec(GradeType.Epic)]
	public float criticalProbability { get; set; }
    
	[ItemSpec(GradeType.Epic)]
	public float criticalDamage { get; set; }
}
