/// <summary>
/// String constants naming one achievement id and two leaderboard ids, referenced by name.
/// </summary>
public static class GPGSIds
{
    public const string achievement_berserk01 = "ACHIEVEMENT_BERSERK01_ID";
    public const string leaderboard_soul_tower = "LEADERBOARD_SOUL_TOWER_ID";
    public const string leaderboard_stage_clear = "LEADERBOARD_STAGE_CLEAR_ID"; // 스테이지 클리어
}
