using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reports to the online ranking service: signs the player up, renames, sends scores and keeps the
/// player's last known rank per ranking (0 while not known).
/// </summary>
public class RankingManager : SingletonMonoBehaviour<RankingManager> {

	public enum RankingType {
		Score1, // 1回の最高距離
		Score2, // 累計距離
	}

	public Dictionary<RankingType, int> MyRankList = new Dictionary<RankingType, int> {
		{ RankingType.Score1, 0 },
		{ RankingType.Score2, 0 },
	};

	public void SighUp (string name) {
		RankingService.SignUp(name);
	}

	public void ChangeName (string name) {
		RankingService.Rename(name);
	}

	public void SendRanking (RankingType type, int score) {
		int rank = RankingService.SendScore(type.ToString(), score);
		if (rank <= 0) {
			return;
		}
		MyRankList[type] = rank;
		// TitleとResultはScore1Txtを見て順位を表示する
		if (type == RankingType.Score1) {
			PlayerPrefs.SetInt("Score1Txt", rank);
			PlayerPrefs.Save();
		}
	}

	public void ShowRanking () {
		RankingService.ShowBoard(RankingType.Score1.ToString());
	}
}
