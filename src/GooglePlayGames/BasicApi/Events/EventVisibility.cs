/*
 * Event visibility: Hidden 1 and Revealed 2; zero names no member.
 */
namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2
    }
}
