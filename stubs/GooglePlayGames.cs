// Stand-in for the parts of the Google Play Games plug-in that src/GooglePlayGames names but does not hold;
// empty, as nothing calls their members.
namespace GooglePlayGames.BasicApi {
    public interface IPlayGamesClient {
    }

    public class DummyClient : IPlayGamesClient {
    }
}

namespace GooglePlayGames.Android {
    public class AndroidClient : GooglePlayGames.BasicApi.IPlayGamesClient {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer {
    public class Invitation {
    }

    public class TurnBasedMatch {
    }
}
