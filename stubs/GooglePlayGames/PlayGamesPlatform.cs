// Stand-in for the Google Play Games plugin's sign-in (GooglePlayGames.PlayGamesPlatform), only the calls
// TorusGoogleManager makes: Activate, Instance.Authenticate(callback) and localUser.id. It signs in the local
// player whose id is the setting GAME_PLAYER_ID; with the setting empty or unset, sign-in fails.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform sInstance;

        public static PlayGamesPlatform Instance { get { return sInstance ?? (sInstance = new PlayGamesPlatform()); } }

        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();

        public static PlayGamesPlatform Activate() { return Instance; }

        /// <summary>Calls back at once: true with localUser.id set, or false with it cleared.</summary>
        public void Authenticate(Action<bool> callback)
        {
            string id = Environment.GetEnvironmentVariable("GAME_PLAYER_ID");
            localUser.id = string.IsNullOrEmpty(id) ? string.Empty : id;
            callback(localUser.id.Length > 0);
        }
    }

    public class PlayGamesLocalUser
    {
        public string id { get; internal set; } = string.Empty;
    }
}
