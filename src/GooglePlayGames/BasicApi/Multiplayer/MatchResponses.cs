namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Methods called when a match event is received.
    /// </summary>
    /// <param name="match">Associated match.</param>
    /// <param name="shouldAutoLaunch">The client should
    /// automatically launch the match if true, otherwise the player
    /// must confirm it.</param> 
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
