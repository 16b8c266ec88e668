// Stand-in for the Google Play plug-in (connection, leaderboards, status bar and popups), which is not
// in the repository. No sign-in service is reached: Connect succeeds and reports the player; scores
// are kept per declared leaderboard as the player's best; LoadLeaderBoards reports success on the
// next frame. DeclareLeaderBoard and Disconnect are the host's side: the game's plug-in settings
// declare its leaderboards. The status bar, popups and submissions print to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BaseIOSFeaturePreview : MonoBehaviour { }

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public enum GP_ConnectionResultCode { SUCCESS }

public enum GPBoardTimeSpan { ALL_TIME }

public enum GPCollectionType { GLOBAL }

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;
    public bool IsSuccess => code == GP_ConnectionResultCode.SUCCESS;
}

public class GooglePlayResult
{
    public bool IsSucceeded { get; internal set; }
    public string Message { get; internal set; }
}

public class GP_LeaderboardResult : GooglePlayResult
{
    public GPLeaderBoard Leaderboard { get; internal set; }
}

public class GPScore
{
    public long LongScore;
}

public class GPLeaderBoard
{
    internal GPScore best;
    public string Id { get; internal set; }
    public string Name { get; internal set; }

    /// <summary>The player's best, or null before any score was kept.</summary>
    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection) => best;
}

public class GooglePlayerTemplate
{
    public string name;
}

public class GooglePlayConnection
{
    static GooglePlayConnection instance;
    public static event Action ActionPlayerConnected = delegate { };
    public static event Action ActionPlayerDisconnected = delegate { };
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };

    public static GooglePlayConnection Instance => instance ??= new GooglePlayConnection();
    public static bool HasInstance => instance != null;
    public static bool IsDestroyed => false;
    public static GPConnectionState State { get; private set; }

    public void Connect()
    {
        State = GPConnectionState.STATE_CONNECTED;
        ActionConnectionResultReceived(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SUCCESS });
        ActionPlayerConnected();
    }

    public void Disconnect()
    {
        State = GPConnectionState.STATE_DISCONNECTED;
        ActionPlayerDisconnected();
    }

    internal static void Reset()
    {
        instance = null;
        State = GPConnectionState.STATE_DISCONNECTED;
        ActionPlayerConnected = delegate { };
        ActionPlayerDisconnected = delegate { };
        ActionConnectionResultReceived = delegate { };
    }
}

public class GooglePlayManager
{
    static GooglePlayManager instance;
    readonly List<GPLeaderBoard> boards = new List<GPLeaderBoard>();
    public static event Action<GP_LeaderboardResult> ActionScoreSubmited = delegate { };
    public static event Action<GooglePlayResult> ActionScoresListLoaded = delegate { };
    public static event Action<string> ActionOAuthTokenLoaded = delegate { };
    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded = delegate { };
    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded = delegate { };

    public static GooglePlayManager Instance => instance ??= new GooglePlayManager();
    public static bool IsDestroyed => false;
    public GooglePlayerTemplate player = new GooglePlayerTemplate { name = "Player" };
    public string currentAccount = "player@localhost";
    public List<string> deviceGoogleAccountList = new List<string> { "player@localhost" };
    public string loadedAuthToken = "";

    /// <summary>Declares a leaderboard as the game's plug-in settings do; declaring it again keeps its scores.</summary>
    public void DeclareLeaderBoard(string id, string name)
    {
        if (GetLeaderBoard(id) == null) boards.Add(new GPLeaderBoard { Id = id, Name = name });
    }

    public GPLeaderBoard GetLeaderBoard(string id) => boards.FirstOrDefault(b => b.Id == id);

    public void SubmitScore(string leaderboardName, long score)
    {
        var board = boards.FirstOrDefault(b => b.Name == leaderboardName);
        if (board == null)
        {
            ActionScoreSubmited(new GP_LeaderboardResult { IsSucceeded = false, Message = leaderboardName + " not found" });
            return;
        }
        if (board.best == null || score > board.best.LongScore) board.best = new GPScore { LongScore = score };
        Console.WriteLine("google play: score " + score + " submitted to " + leaderboardName + ", best " + board.best.LongScore);
        ActionScoreSubmited(new GP_LeaderboardResult { IsSucceeded = true, Message = "SUCCESS", Leaderboard = board });
    }

    public void LoadLeaderBoards() =>
        Engine.Later(() => ActionLeaderboardsLoaded(new GooglePlayResult { IsSucceeded = true, Message = "SUCCESS" }));

    internal static void Reset()
    {
        instance = null;
        ActionScoreSubmited = delegate { };
        ActionScoresListLoaded = delegate { };
        ActionOAuthTokenLoaded = delegate { };
        ActionAvailableDeviceAccountsLoaded = delegate { };
        ActionLeaderboardsLoaded = delegate { };
        GooglePlayConnection.Reset();
    }
}

public static class SA_StatusBar
{
    public static string text { set => Console.WriteLine("status bar: " + value); }
}

public static class AN_PoupsProxy
{
    public static void showMessage(string title, string message) => Console.WriteLine("popup: " + title + " | " + message);
}
