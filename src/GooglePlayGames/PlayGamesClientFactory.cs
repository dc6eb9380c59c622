/*
 * Picks the Play Games client for where the game runs: a DummyClient inside the Unity editor,
 * otherwise an AndroidClient.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	class PlayGamesClientFactory
	{
		public PlayGamesClientFactory()
		{
		}

        internal static GooglePlayGames.BasicApi.IPlayGamesClient GetPlatformPlayGamesClient()
        {
            if (UnityEngine.Application.isEditor) {
                return new GooglePlayGames.BasicApi.DummyClient();
            }
            return new GooglePlayGames.Android.AndroidClient();
        }
    }
}
