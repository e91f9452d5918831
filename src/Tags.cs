/// <summary>
/// Tag strings compared against GameObject tags in battle; Unity requires each one to be defined in
/// the project's tag list.
/// </summary>
public static class Tags
{
    public const string TAG_HERO = "Hero";
    public const string TAG_ENEMY = "Enemy";
    public const string TAG_MISSILE_REMOVER = "MissileRemover";
    public const string TAG_MISSILE = "Missile";
    public const string TAG_PUSH_ATTACK = "PushAttack";
    public const string TAG_ENEMY_TARGET_POINT = "EnemyTargetPoint";  
}
