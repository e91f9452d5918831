/// <summary>
/// Immutable pair of a grade and the probability attached to it, set only by the constructor.
/// </summary>
public class BoxGradeInfo {
    public GradeType gradeType { get; private set; }
    public float probability { get; private set; }

    public BoxGradeInfo (GradeType gradeType, float probability) {
        this.gradeType = gradeType;
        this.probability = probability;
    }
}
