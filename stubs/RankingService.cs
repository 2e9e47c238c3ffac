// Stand-in for the online ranking service that RankingManager reports to. The real one is a server
// that can't be had here: this one keeps, in memory, the signed-up player and each player's name
// and best score per ranking, and answers a rank as 1 plus the number of players above.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class RankingService {
	static readonly Dictionary<int, string> names = new Dictionary<int, string>();
	static readonly Dictionary<string, Dictionary<int, int>> scores = new Dictionary<string, Dictionary<int, int>>();
	static int signedUp = -1;

	// 初回は登録、登録済みならそのプレイヤーで入り直す
	public static void SignUp (string name) {
		if (signedUp < 0) {
			signedUp = names.Count;
			names[signedUp] = name;
		}
		Debug.Log("RankingService: signed in as " + names[signedUp]);
	}

	// テスト用: サーバーを空にする
	public static void Reset () {
		names.Clear();
		scores.Clear();
		signedUp = -1;
	}

	// テスト用: ほかのプレイヤーの記録
	public static void AddPlayer (string name, string ranking, int score) {
		int id = names.Count;
		names[id] = name;
		Board(ranking)[id] = score;
	}

	public static void Rename (string name) {
		if (signedUp >= 0) names[signedUp] = name;
	}

	// よいほうの記録を残し、その順位を返す。未登録なら0
	public static int SendScore (string ranking, int score) {
		if (signedUp < 0) return 0;
		var board = Board(ranking);
		board.TryGetValue(signedUp, out int best);
		board[signedUp] = System.Math.Max(best, score);
		return 1 + board.Values.Count(s => s > board[signedUp]);
	}

	public static void ShowBoard (string ranking) {
		var board = Board(ranking).OrderByDescending(p => p.Value).ToList();
		for (int i = 0; i < board.Count; i++) {
			Debug.Log("RankingService " + ranking + ": " + (1 + board.Count(p => p.Value > board[i].Value)) + " " + names[board[i].Key] + " " + board[i].Value);
		}
	}

	public static string NameOf () { return signedUp < 0 ? null : names[signedUp]; }

	static Dictionary<int, int> Board (string ranking) {
		if (!scores.ContainsKey(ranking)) scores[ranking] = new Dictionary<int, int>();
		return scores[ranking];
	}
}
