/*
 * Handler receiving an invitation and a flag about accepting it automatically.
 */
namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(
        Multiplayer.Invitation invitation,
        bool shouldAutoAccept);
}
