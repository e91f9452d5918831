/// <summary>
/// Artifact ids spaced by ten, equal to InfoType's ArtifactLv_ values.
/// </summary>
public enum ArtifactId
{
    BossHpDown = 500,
    BossDamageDown = 510,
    AutoAttackSpeedUp = 520,
}
