using GooglePlayGames.BasicApi.Multiplayer;


namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Methods called when an invitation event is received.  Note that if
    /// an invitation already exists when they callback gets registered, it
    /// will be immediately invoked.
    /// </summary>
    /// <param name="invitation">The received invitation.</param> 
    /// <param name="shouldAutoAccept">True if the invitation was accepted from the Android
    /// notification area. In this case the application should automatically accept the invitation.
    /// </param> 
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
