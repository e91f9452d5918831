/// <summary>
/// Roles a map point can have, with EnemyPoint as the default 0.
/// </summary>
public enum MapPointType
{
	EnemyPoint,
	BeginOfMap,
	EndOfMap,
}
