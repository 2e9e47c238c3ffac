using System;
using System.Linq;
using UnityEngine;
using Xunit;

// 6-15: コース、走りとジャンプ、距離と速さ、走りの終わり、ライバル、実況、結果、中断、記録ファイル、カメラ
public class MainTests {
	const float Tip = 0.16f;

	static int[] Ground (int n) { return Enumerable.Repeat(1, n).ToArray(); }
	static int[] Holes (int n) { return Enumerable.Repeat(0, n).ToArray(); }

	// タイトルから始めてMainへ(ランキングに登録済み)。コースは最初のフレームの前に敷く
	static Game Start (params int[][] map) {
		var game = new Game("Title");
		game.Run("frames 1", "call TitleController.OnStartButtonClicked");
		FramesUntil(game, () => EngineHost.SceneName == "Main", 20);
		foreach (var part in map) Game.Find<StageGenerator>().mapList.AddRange(part);
		return game;
	}

	static PlayerController Player { get { return Game.Find<PlayerController>(); } }
	static GameConroller Control { get { return Game.Find<GameConroller>(); } }
	static StageGenerator Stage { get { return Game.Find<StageGenerator>(); } }

	static int FramesUntil (Game game, Func<bool> done, int max) {
		for (int i = 1; i <= max; i++) {
			game.Run("frames 1");
			if (done()) return i;
		}
		throw new Exception("not reached in " + max + " frames");
	}

	[Fact]
	public void CourseIsLaidAheadOldTipsGoAndTheRivalSpawnsOverGround () {
		// 1枚の穴は走者の幅より狭いので走者は落ちないが、ライバルの出現位置の下にはなりうる
		using var game = Start(Enumerable.Range(0, 3000).Select(i => i % 2).ToArray());
		game.Run("frames 1");
		var tips = Stage.generatedStageList;
		Assert.Equal(61, tips.Count);
		Assert.Equal(60 * Tip, tips.Max(t => t.transform.position.z), 3);
		Assert.Equal(new[] { "Hole", "Stage" }, tips.Take(2).Select(t => t.tag));

		FramesUntil(game, () => Stage.enemyList.Count == 1, 1500);
		Assert.InRange(tips.Count, 61, 108);
		Assert.True(tips[0].transform.position.z > 0f);
		Assert.True(tips.Max(t => t.transform.position.z) > Player.transform.position.z + 58 * Tip);
		// 出現位置の下が穴なら0.5ずつ下がって地面の上に出る
		var rival = Stage.enemyList[0];
		float z = rival.transform.position.z;
		Assert.True(z < Player.transform.position.z - 2.9f);
		Assert.Equal("Stage", tips.First(t => t.transform.position.z <= z && z < t.transform.position.z + Tip).tag);
		game.Run("frames 20");
		Assert.False(rival.GetComponent<EnemyController>().IsDead());
	}

	[Fact]
	public void RunnerRunsJumpsDoubleJumpsAndChainsJumpsInTheWindow () {
		using var game = Start(Ground(3000));
		// 実況のイベントは5行目からなので、30秒走ってから
		game.Run("frames 1850");
		Assert.True(Player.transform.position.z > 200f);
		Assert.Equal(1f, Player.transform.position.y, 3);

		game.Run("key space", "frames 1");
		Assert.True(Player.transform.position.y > 1f);
		game.Run("frames 3", "call PlayerController.ClickJump", "frames 1");
		Assert.Equal(2, Player.countJump);
		game.Run("frames 12", "key space", "frames 1");
		Assert.Equal(3, Player.countJump);
		Assert.Contains("連続ジャンプ", string.Join("", Game.Find<BroadCastController>().broadcastList));
	}

	[Fact]
	public void DraggingSlowsOrSpeedsTheRunnerAndShiftsTheCamera () {
		using var game = Start(Ground(3000));
		game.Run("frames 10", "mouse 500", "call PlayerController.OnMouseDown", "mouse 290", "call PlayerController.OnMouseDrag", "frames 1");
		Assert.Equal(0.013f * 0.8f, Control.timePlayer, 5);
		Assert.Equal(-1, Game.Find<CameraController>().cameraDirection);
		Assert.Equal(-100f, GameObject.Find("SliderBCenter").transform.position.x);

		game.Run("mouse 605", "call PlayerController.OnMouseDrag", "frames 1");
		Assert.Equal(1, Game.Find<CameraController>().cameraDirection);
		Assert.True(Control.timePlayer > 0.013f);
		game.Run("call PlayerController.OnMouseUp", "frames 40");
		Assert.Equal(0.013f, Control.timePlayer, 5);
		Assert.Equal(0f, GameObject.Find("SliderBCenter").transform.position.x);
	}

	[Fact]
	public void DistanceCountsAndSpeedStepsUpEvery500mWithTheRivalChasing () {
		using var game = Start(Ground(12000));
		Assert.Matches("Distance: (29|30)m", game.Run("frames 60", "show"));
		FramesUntil(game, () => Control.distance >= 500, 1100);
		game.Run("frames 1");
		Assert.Equal(0.014f, Control.timePlayer, 5);
		Assert.Contains("Distance: 500m", game.Run("show"));
		// 走者が速いとライバルは1.1倍で追う
		game.Run("mouse 0", "call PlayerController.OnMouseDown", "mouse 300", "call PlayerController.OnMouseDrag", "frames 1");
		Assert.Equal(0.014f * 1.1f, Control.timeEnemy, 5);
	}

	[Fact]
	public void AWallEndsTheRunAndSavesTheRecordAndBothRanks () {
		using var game = Start(Ground(400));
		PlayerPrefs.SetInt("Distance", 1);
		PlayerPrefs.SetInt("TotalDistance", 100);
		// 急な壁: 100枚目
		game.Run("frames 1");
		Stage.presentType = "normal";
		Stage.upDown = 1;
		Stage.suddenWallInterval = 40;
		FramesUntil(game, Player.IsDead, 300);
		int distance = Control.distance;
		Assert.True(distance > 1);
		Assert.InRange(Player.transform.position.z, 100 * Tip - 0.3f, 100 * Tip);
		Assert.Equal(new[] { 1, distance, distance, 1, 100 + distance, 1 },
			new[] { "EndType", "Distance", "PresentDistance", "IsHighScore", "TotalDistance", "Score1Txt" }.Select(PlayerPrefs.GetInt));
		Assert.Equal(1, Game.Find<RankingManager>().MyRankList[RankingManager.RankingType.Score2]);
		Assert.Contains("\"PresentDistance\":" + distance, game.SaveFile("PlayerPrefs.json"));
		Assert.Equal(0f, GameObject.Find("JumpButton").GetComponent<UnityEngine.UI.Image>().color.a);
		Assert.False(Game.Active("SliderRight"));
		Assert.True(Control.gameOver);

		var camera = Game.Find<CameraController>().transform;
		game.Run("frames 8");
		var stopped = camera.position;
		game.Run("frames 20");
		Assert.Equal(stopped.z, camera.position.z);
	}

	[Fact]
	public void TheStageEndOrTheRivalEndsTheRunWithItsOwnEndType () {
		using (var game = Start(Ground(30), Holes(400))) {
			PlayerPrefs.SetInt("Distance", 99999);
			FramesUntil(game, Player.IsDead, 300);
			Assert.Equal(new[] { 2, 99999, 0 }, new[] { "EndType", "Distance", "IsHighScore" }.Select(PlayerPrefs.GetInt));
			Assert.True(Player.transform.position.y < -8f);
		}
		using (var game = Start(Ground(400))) {
			game.Run("frames 1");
			var rival = (GameObject)UnityEngine.Object.Instantiate(Stage.enemyTips[0], new Vector3(0, 1, 3), Quaternion.identity);
			rival.GetComponent<EnemyController>().speedZ = 0;
			FramesUntil(game, Player.IsDead, 100);
			Assert.Equal(0, PlayerPrefs.GetInt("EndType"));
			Assert.True(PlayerPrefs.GetInt("PresentDistance") > 0);
		}
	}

	[Fact]
	public void RivalAppearsRunsJumpsAtHolesDiesAtAWallAndALaterOneComes () {
		// 長い穴(45枚)は走者なら二段ジャンプで越えられるが、穴ごとに跳ぶライバルは越えられない
		using var game = Start(Ground(1700), Holes(45), Ground(3000));
		FramesUntil(game, () => Stage.enemyList.Count == 1, 1000);
		var rival = Stage.enemyList[0].GetComponent<EnemyController>();
		float z = rival.transform.position.z;
		game.Run("frames 100");
		Assert.True(Game.Find<CameraController>().isEnemyAppear);
		Assert.True(rival.transform.position.z > z + 10f);

		FramesUntil(game, () => Player.transform.position.z > 1700 * Tip - 0.25f, 2000);
		game.Run("key space", "frames 19", "key space");
		float top = 0f;
		FramesUntil(game, () => { top = Math.Max(top, rival.transform.position.y); return rival.IsDead(); }, 200);
		Assert.True(top > 1.5f);
		Assert.Matches("脱落|消えました", string.Join("", Game.Find<BroadCastController>().broadcastList));
		Assert.False(Stage.enemyAppear);

		FramesUntil(game, () => Stage.enemyList.Count == 1, 1500);
		Assert.NotSame(rival.gameObject, Stage.enemyList[0]);
		game.Run("frames 1");
		Assert.Matches("現れました|追ってきます", string.Join("", Game.Find<BroadCastController>().broadcastList));
		Assert.False(Player.IsDead());
	}
}
