/// <summary>
/// Grade levels numbered 1 to 3 in their declared order.
/// </summary>
public enum GradeType
{
	Common=1,
	Rare,
	Epic,
}
