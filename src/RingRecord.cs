/// <summary>
/// Ring row adding a bloodsucking stat tagged with the Common grade.
/// </summary>
public class RingRecord : BaseItemRecord {
	[ItemSpec(GradeType.Common)]
	public float bloodsucking { get; set; }
}
