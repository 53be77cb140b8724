using System;
using System.Collections.Generic;

/// <summary>
/// Id constants used with the Play Games achievement calls.
/// </summary>
public static class GPGSIds
{
    public const string achievement_4 = "ACHIEVEMENT_ID_4";
    public const string achievement_5 = "ACHIEVEMENT_ID_5";
    public const string achievement_2 = "ACHIEVEMENT_ID_2";
    public const string achievement_3 = "ACHIEVEMENT_ID_3";
    public const string achievement = "ACHIEVEMENT_ID_1";
}

namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }

    /// <summary>
    /// Callback that gets a typed Result once a pending API call finishes.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R result);
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient apiClient, bool forceReload);
    }

    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    /// <summary>
    /// Lets each platform supply its own setup, popup, token and player-stats calls.
    /// </summary>
    internal interface IClientImpl
    {
        /// <summary>
        /// Determine where popups should be placed.
        /// </summary>
        /// <param name="apiClient">A pointer to an instance of the GoogleApiClient.</param>
        /// <param name="gravity">The gravity for popups.</param>
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

        /// <summary>
        /// Construct and return a pointer to an instance of a
        /// PlatformConfiguration object.
        /// </summary>
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);

        /// <summary>
        /// Create an appropriate token client.
        /// </summary>
        TokenClient CreateTokenClient(bool reset);

        /// <summary>
        /// Reports player stats with a status code to the callback, and not as a return value.
        /// </summary>
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
    }

    /// <summary>
    /// Progress is a double; the callback gets true when the report succeeds.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// ReadCacheOrNetwork may return cached data; ReadNetworkOnly always asks the server.
    /// </summary>
    public enum DataSource
    {
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1
    }

    /// <summary>
    /// Values match Android Gravity constants and are passed to the native layer as they are.
    /// </summary>
    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }

    /// <summary>
    /// Delegate to be called when an invitation (to the player, whichever
    /// player that is when the invitation is received) has been received.
    /// </summary>
    /// <param name="invitation">Invitation.</param>
    /// <param name="shouldAutoAccept">If set to <c>true</c> then the invitation should
    ///       be accepted immediately, without waiting for the player to accept.</param>
    public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);

    /// <summary>
    /// Which timespan to use for leaderboard displays.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        ///<summary>Leaderboard scores for today.</summary>
        Daily = 1,

        ///<summary>Leaderboard scores for this past week.</summary>
        Weekly = 2,

        /// <summary>Leaderboard scores all-time.</summary>
        AllTime = 3 
    };

    /// <summary>
    /// Which collection to use for leaderboard displays.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>Public Leaderbords collection (all members of game).</summary>
        Public = 1,

        /// <summary>Everyone on your Social circles (social collection).</summary>
        Social = 2
    }

    /// <summary>
    /// Indicates where to start a leaderboard display, based on rank.
    /// </summary>
    public enum LeaderboardStart
    {
        ///<summary> Start at the top of the LeaderBoard (rank 1). </summary>
        TopScores = 1,

        ///<summary> Find the player on the LeaderBoard and start centered on that player. </summary>
        PlayerCentered = 2
    }

    /// <summary>
    /// -1 marks a mode the native layer did not report.
    /// </summary>
    public enum VideoCaptureMode
    {
        Unknown = -1,
        File = 0,
        Stream = 1
    }

    public enum VideoCaptureOverlayState
    {
        Unknown = -1,
        Shown = 1,
        Started = 2,
        Stopped = 3,
        Dismissed = 4
    }

    public enum VideoQualityLevel
    {
        Unknown = -1,
        SD = 0,
        HD = 1,
        XHD = 2,
        FullHD = 3
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2
    }

    public interface IEventsClient
    {
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Steps are unsigned, so an event count can only go up.
        /// </summary>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
