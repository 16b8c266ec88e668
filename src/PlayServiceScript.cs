/*
 * Connects to Google Play Games at startup, submits scores to a leaderboard, and reports board
 * data, connection changes and account events through SA_StatusBar, pop-ups and the log. Awake
 * subscribes the handlers to the static GooglePlayConnection and GooglePlayManager events, then
 * either connects or, if already connected, loads the board straight away; OnDestroy removes those
 * handlers. loadLeaderBoards shows the current player's all-time global score from the cached
 * board, or subscribes OnLeaderBoardsLoaded for one load when the board isn't cached yet. Every
 * lookup uses LEADERBOARD_ID, while submission and the displayed labels use LEADERBOARD_NAME.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayServiceScript : BaseIOSFeaturePreview
{
    const string LEADERBOARD_NAME = "leaderboard_best_distance";
    const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID"; // get from google

    void Awake()
    {
        Debug.Log("PlayService: GooglePlayConnection.HasInstance? " + GooglePlayConnection.HasInstance);
        // When a connection instance already exists, Awake returns before subscribing or
        // connecting, so this component then receives none of the events below.
        if (GooglePlayConnection.HasInstance) return;

        //Listen For Action Events
        GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
        GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
        GooglePlayManager.ActionScoresListLoaded += OnScoreUpdated;
        GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded += ActionAvailableDeviceAccountsLoaded;

        
        Debug.Log("GooglePlayConnection.State = " + GooglePlayConnection.State);

        // When already connected, OnPlayerConnected is called directly so the status text matches,
        // and the board is loaded at once.
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            OnPlayerConnected();
            Debug.Log("after calling OnPlayerConnected: GooglePlayConnection.State = " + GooglePlayConnection.State);

            Debug.Log("try to load leaderboard");
            loadLeaderBoards();
        }
        else
        {
            // In this branch the board isn't loaded; the outcome arrives later through
            // ActionConnectionResultReceived and OnPlayerConnected.
            GooglePlayConnection.Instance.Connect();
        }
    }
    /// <summary>
    /// Sends the score only while connected; in any other state the score is logged and dropped,
    /// not queued.
    /// </summary>
    public void submitScore(int score)
    {
        Debug.Log("score = " + score);
        //Check If Player Connected First
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            //Submit score To Google Play
            GooglePlayManager.Instance.SubmitScore(LEADERBOARD_NAME, score);
        }
    }
    /// <summary>
    /// Each group of removals is skipped when its owner reports IsDestroyed. OnLeaderBoardsLoaded
    /// is removed as well, which covers a board load still pending when this object goes away.
    /// </summary>
    void OnDestroy()
    {
        Debug.Log("OnDestroy");
        //Remove All Event Listeners
        if (!GooglePlayConnection.IsDestroyed)
        {
            GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
            GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
            GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
        }

        if (!GooglePlayManager.IsDestroyed)
        {
            GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
            GooglePlayManager.ActionScoresListLoaded -= OnScoreUpdated;
            GooglePlayManager.ActionAvailableDeviceAccountsLoaded -= ActionAvailableDeviceAccountsLoaded;
            GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;
            GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
        }

    }
    public void loadLeaderBoards()
    {
        // A missing board or a null score means the board data isn't cached yet, so it is loaded and
        // the result handled in OnLeaderBoardsLoaded.
        if (GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID) == null || GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL) == null)
        {
            GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
            GooglePlayManager.Instance.LoadLeaderBoards();
            SA_StatusBar.text = "Loading Leader Boards Data...";
        }
        else
        {
            // Cached path: the test above ensures both the board and its score exist before they
            // are read three times here.
            SA_StatusBar.text = LEADERBOARD_NAME + "  score  " + GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore.ToString();
            AN_PoupsProxy.showMessage(LEADERBOARD_NAME + "  score", GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore.ToString());
            UpdateBoardInfo();
        }
    }
    void OnPlayerConnected()
    {
        Debug.Log("OnPlayerConnected");
        SA_StatusBar.text = "Player Connected";
        Debug.Log(GooglePlayManager.Instance.player.name + "(" + GooglePlayManager.Instance.currentAccount + ")");
    }

    void OnPlayerDisconnected()
    {
        SA_StatusBar.text = "Player Disconnected";
        Debug.Log("Player Disconnected");
    }


    /// <summary>
    /// Runs for both outcomes; the status bar always ends up showing the result code, whether it
    /// succeeded or not.
    /// </summary>
    void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        Debug.Log("ActionConnectionResultReceived");
        if (result.IsSuccess)
        {
            Debug.Log("Connected!");
        }
        else
        {
            Debug.Log("Cnnection failed with code: " + result.code.ToString());
        }

        SA_StatusBar.text = "ConnectionResul:  " + result.code.ToString();
    }

    void OnLeaderBoardsLoaded(GooglePlayResult result)
    {
        // Unsubscribes first, so this handler runs once per loadLeaderBoards request and repeated
        // loads don't stack handlers.
        GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded; 
        if (result.IsSucceeded)
        {
            // A load can succeed yet not include LEADERBOARD_ID; that case returns early and skips
            // UpdateBoardInfo.
            if (GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID) == null)
            {
                AN_PoupsProxy.showMessage("Leader boards loaded", LEADERBOARD_ID + " not found in leader boards list");
                return;
            }
            else
            {
                // A board without a current-player score shows EMPTY, as UpdateBoardInfo logs it.
                GPScore score = GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
                string scoreText = score != null ? score.LongScore.ToString() : "EMPTY";
                SA_StatusBar.text = LEADERBOARD_NAME + "  score  " + scoreText;
                AN_PoupsProxy.showMessage(LEADERBOARD_NAME + "  score", scoreText);
                Debug.Log(LEADERBOARD_NAME + "  score" + " = " + scoreText);
            }
        }
        else
        {
            // On failure the message goes to the status bar and a pop-up, and UpdateBoardInfo
            // below still logs whatever board is cached.
            SA_StatusBar.text = result.Message;
            AN_PoupsProxy.showMessage("Leader-Boards Loaded error: ", result.Message);
        }


        //Leaderboards loaded
        UpdateBoardInfo();
    }

    /// <summary>
    /// Logs the board's id, name and the current player's all-time global score; -1 marks a missing
    /// board, and EMPTY marks a board without a player score.
    /// </summary>
    void UpdateBoardInfo()
    {
        GPLeaderBoard leaderBoard = GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID);

        if (leaderBoard != null)
        {

            Debug.Log("Id: " + leaderBoard.Id);
            Debug.Log("Name: " + leaderBoard.Name);


            GPScore score = leaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);

            if (score != null)
            {
                Debug.Log("All Time Score: " + score.LongScore);
            }
            else
            {
                Debug.Log("All Time Score: EMPTY");

            }
        }
        else
        {
            Debug.Log("All Time Score:  -1");
        }
    }
    

    void OnScoreSubmited(GP_LeaderboardResult result)
    {
        if (result.IsSucceeded)
        {
            // On success, the board returned with the result supplies the updated current-player
            // score.
            SA_StatusBar.text = "Score Submited:  " + result.Message + " LeaderboardId: " + result.Leaderboard.Id + " LongScore: " + result.Leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore;
            Debug.Log("Score Submited:  " + result.Message + " LeaderboardId: " + result.Leaderboard.Id + " LongScore: " + result.Leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore);
        }
        else
        {
            SA_StatusBar.text = "Score Submit Fail:  " + result.Message;
            Debug.Log("Score Submit Fail:  " + result.Message);
        }
    }

    /// <summary>
    /// Refreshes the logged board info whenever a score list load finishes; the result itself isn't
    /// inspected.
    /// </summary>
    void OnScoreUpdated(GooglePlayResult res)
    {
        //ActionScoresListLoaded
        UpdateBoardInfo();
    }

    /// <summary>
    /// Builds one line per account from GooglePlayManager.Instance.deviceGoogleAccountList; the
    /// accounts argument isn't read, and no account is chosen here.
    /// </summary>
    void ActionAvailableDeviceAccountsLoaded(List<string> accounts) {
        string accounts_string = "Device contains following google accounts:\n";
        foreach (string account in GooglePlayManager.Instance.deviceGoogleAccountList) {
            accounts_string = accounts_string + account + "\n";
        }
        Debug.Log("Accounts Loaded: " + accounts_string + " Sign With Fitst one or Do Nothing");

    }
    /// <summary>
    /// Shows the token held in GooglePlayManager.Instance.loadedAuthToken; the token argument isn't
    /// read.
    /// </summary>
    void ActionOAuthTokenLoaded(string token)
    {
        AN_PoupsProxy.showMessage("Token Loaded", GooglePlayManager.Instance.loadedAuthToken);
        Debug.Log("Token Loaded");

    }

}
