// Stand-in for the Android native plugin's Google Play games services: sign-in, leaderboards, achievements.
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public enum GPBoardTimeSpan { ALL_TIME }

public enum GPCollectionType { GLOBAL }

public class GooglePlayResult
{
	public bool isSuccess;
}

public class GPScore
{
	public long score;
}

public class GPLeaderBoard
{
	// The player's one score, the same for every time span and collection here; null when none.
	internal GPScore playerScore;

	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return playerScore;
	}
}

public class GooglePlayConnection : EventDispatcher
{
	public static GooglePlayConnection instance
	{
		get { return Singleton<GooglePlayConnection>.instance; }
	}

	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	static GooglePlayConnection()
	{
		Engine.Resetting += () => state = GPConnectionState.STATE_DISCONNECTED;
	}

	public void connect()
	{
		// Connects at once and dispatches player_connected before connect returns, unlike the real
		// plugin, which signs in through Google Play services asynchronously.
		state = GPConnectionState.STATE_CONNECTED;
		dispatch("player_connected");
	}
}

public class GooglePlayManager : EventDispatcher
{
	public static GooglePlayManager instance
	{
		get { return Singleton<GooglePlayManager>.instance; }
	}

	// Best submitted score per board, and the boards loaded so far.
	readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
	readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

	public void SubmitScoreById(string leaderboardId, long score)
	{
		long best;
		if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
			bestScores[leaderboardId] = score;
	}

	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		GPLeaderBoard board = new GPLeaderBoard();
		long best;
		if (bestScores.TryGetValue(leaderboardId, out best))
			board.playerScore = new GPScore { score = best };
		boards[leaderboardId] = board;
		Debug.Log("[google play] board " + leaderboardId + " loaded, player score " + (board.playerScore == null ? "none" : best.ToString()));
		dispatch("score_request_received", new GooglePlayResult { isSuccess = true });
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GPLeaderBoard board;
		return boards.TryGetValue(leaderboardId, out board) ? board : null;
	}

	public void ShowLeaderBoardById(string id)
	{
		// Only logs here, while the real plugin opens the Google Play leaderboard screen.
		Debug.Log("[google play] shows leaderboard " + id);
	}

	public void UnlockAchievement(string id)
	{
		Debug.Log("[google play] achievement unlocked: " + id);
	}
}
