/*
 * Drives the Main scene through Game. InMain enters the scene from the title with a course given
 * as tiles, 1 for ground and 0 for a hole. The tests then advance frames and check positions,
 * PlayerPrefs, save files, UI text and broadcast lines. The properties look the components up
 * again on every use, so they stay valid after a scene reload.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// 6-15: コース、走りとジャンプ、距離と速さ、走りの終わり、ライバル、実況、結果、中断、記録ファイル、カメラ
public class MainTests {
	/// <summary>
	/// Length of one course tile along z, so tile n starts at n * Tip and tile 100 starts at z 16.
	/// </summary>
	const float Tip = 0.16f;

	static int[] Ground (int n) { return Enumerable.Repeat(1, n).ToArray(); }
	static int[] Holes (int n) { return Enumerable.Repeat(0, n).ToArray(); }

	static PlayerController Player { get { return Game.Find<PlayerController>(); } }
	static GameConroller Control { get { return Game.Find<GameConroller>(); } }
	static StageGenerator Stage { get { return Game.Find<StageGenerator>(); } }

	[Fact]
	public void CourseIsLaidAheadOldTipsGoAndTheRivalSpawnsOverGround () {
		// 1枚の穴は走者の幅より狭いので走者は落ちないが、ライバルの出現位置の下にはなりうる
		using var game = Game.InMain(Enumerable.Range(0, 3000).Select(i => i % 2).ToArray());
		game.Run("frames 1");
		var tips = Stage.generatedStageList;
		// The first frame lays tiles 0 to 60, which is 61 tiles, with the last at 60 * 0.16 = 9.6.
		// The course starts with a hole because i % 2 is 0 for the first tile.
		Assert.Equal(61, tips.Count);
		Assert.Equal(60 * Tip, tips.Max(t => t.transform.position.z), 3);
		Assert.Equal(new[] { "Hole", "Stage" }, tips.Take(2).Select(t => t.tag));

		game.FramesUntil(() => Stage.enemyList.Count == 1, 1500);
		// Tiles are added ahead and removed behind, so the count stays between 61 and 108 and the
		// course stays more than 58 tiles (9.28) ahead of the runner.
		Assert.InRange(tips.Count, 61, 108);
		Assert.True(tips[0].transform.position.z > 0f);
		Assert.True(tips.Max(t => t.transform.position.z) > Player.transform.position.z + 58 * Tip);
		// 出現位置の下が穴なら0.5ずつ下がって地面の上に出る
		var rival = Stage.enemyList[0];
		float z = rival.transform.position.z;
		// The rival appears more than 2.9 behind the runner, and the tile under it must be ground.
		Assert.True(z < Player.transform.position.z - 2.9f);
		Assert.Equal("Stage", tips.First(t => t.transform.position.z <= z && z < t.transform.position.z + Tip).tag);
		game.Run("frames 20");
		Assert.False(rival.GetComponent<EnemyController>().IsDead());
	}

	[Fact]
	public void RunnerRunsJumpsDoubleJumpsAndChainsJumpsInTheWindow () {
		using var game = Game.InMain(Ground(3000));
		// 実況のイベントは5行目からなので、30秒走ってから
		game.Run("frames 1850");
		Assert.True(Player.transform.position.z > 200f);
		Assert.Equal(1f, Player.transform.position.y, 3);

		game.Run("key space", "frames 1");
		Assert.True(Player.transform.position.y > 1f);
		// A second press 3 frames after the first gives the double jump, so countJump is 2. A
		// press 12 frames later, inside the window, chains the count to 3 and adds the chain line
		// to the broadcast.
		game.Run("frames 3", "call PlayerController.ClickJump", "frames 1");
		Assert.Equal(2, Player.countJump);
		game.Run("frames 12", "key space", "frames 1");
		Assert.Equal(3, Player.countJump);
		Assert.Contains("連続ジャンプ", string.Join("", Game.Find<BroadCastController>().broadcastList));
	}

	[Fact]
	public void DraggingSlowsOrSpeedsTheRunnerAndShiftsTheCamera () {
		using var game = Game.InMain(Ground(3000));
		// A drag from x 500 to 290 is 210 px to the left. The runner slows to 0.8 of 0.013, the
		// camera direction becomes -1 and the knob reaches -100, where a 100 px drag in RuleTests
		// gives -50.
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
		using var game = Game.InMain(Ground(12000));
		Assert.Matches("Distance: (29|30)m", game.Run("frames 60", "show"));
		game.FramesUntil(() => Control.distance >= 500, 1100);
		game.Run("frames 1");
		// One step of 0.001 after 500 m turns 0.013 into 0.014.
		Assert.Equal(0.014f, Control.timePlayer, 5);
		Assert.Contains("Distance: 500m", game.Run("show"));
		// 走者が速いとライバルは1.1倍で追う
		game.Run("mouse 0", "call PlayerController.OnMouseDown", "mouse 300", "call PlayerController.OnMouseDrag", "frames 1");
		Assert.Equal(0.014f * 1.1f, Control.timeEnemy, 5);
	}

	[Fact]
	public void AWallEndsTheRunAndSavesTheRecordAndBothRanks () {
		using var game = Game.InMain(Ground(400));
		// A best of 1 makes this run a new high score, and a total of 100 shows that the run is
		// added to the total.
		PlayerPrefs.SetInt("Distance", 1);
		PlayerPrefs.SetInt("TotalDistance", 100);
		// 急な壁: 100枚目
		game.Run("frames 1");
		Stage.presentType = "normal";
		Stage.upDown = 1;
		Stage.suddenWallInterval = 40;
		game.FramesUntil(Player.IsDead, 300);
		int distance = Control.distance;
		Assert.True(distance > 1);
		// The runner stops at most 0.3 short of z 16, which is 100 * 0.16.
		Assert.InRange(Player.transform.position.z, 100 * Tip - 0.3f, 100 * Tip);
		// EndType 1 marks a wall. The run is stored as both Distance and PresentDistance,
		// IsHighScore is 1 because it beat 1, and TotalDistance is 100 plus the run.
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
		// After 30 ground tiles the runner drops into the holes. This gives EndType 2, keeps the
		// best of 99999 and leaves IsHighScore at 0.
		using (var game = Game.InMain(Ground(30), Holes(400))) {
			PlayerPrefs.SetInt("Distance", 99999);
			game.FramesUntil(Player.IsDead, 300);
			Assert.Equal(new[] { 2, 99999, 0 }, new[] { "EndType", "Distance", "IsHighScore" }.Select(PlayerPrefs.GetInt));
			Assert.True(Player.transform.position.y < -8f);
		}
		using (var game = Game.InMain(Ground(400))) {
			game.Run("frames 1");
			// A rival is placed 3 ahead and held still with speedZ 0. Running into it ends the run
			// with EndType 0.
			var rival = (GameObject)UnityEngine.Object.Instantiate(Stage.enemyTips[0], new Vector3(0, 1, 3), Quaternion.identity);
			rival.GetComponent<EnemyController>().speedZ = 0;
			game.FramesUntil(Player.IsDead, 100);
			Assert.Equal(0, PlayerPrefs.GetInt("EndType"));
			Assert.True(PlayerPrefs.GetInt("PresentDistance") > 0);
		}
	}

	[Fact]
	public void RivalAppearsRunsJumpsAtHolesDiesAtAWallAndALaterOneComes () {
		// 長い穴(45枚)は走者なら二段ジャンプで越えられるが、穴ごとに跳ぶライバルは越えられない
		using var game = Game.InMain(Ground(1700), Holes(45), Ground(3000));
		game.FramesUntil(() => Stage.enemyList.Count == 1, 1000);
		var rival = Stage.enemyList[0].GetComponent<EnemyController>();
		float z = rival.transform.position.z;
		game.Run("frames 100");
		Assert.True(Game.Find<CameraController>().isEnemyAppear);
		Assert.True(rival.transform.position.z > z + 10f);

		// Waits until the runner is within 0.25 of the hole at 1700 * 0.16 = 272, then jumps, and
		// jumps again 19 frames later.
		game.FramesUntil(() => Player.transform.position.z > 1700 * Tip - 0.25f, 2000);
		game.Run("key space", "frames 19", "key space");
		float top = 0f;
		// The highest y is tracked while waiting, so a top above 1.5 shows that the rival jumped
		// before it fell.
		game.FramesUntil(() => { top = Math.Max(top, rival.transform.position.y); return rival.IsDead(); }, 200);
		Assert.True(top > 1.5f);
		Assert.Matches("脱落|消えました", string.Join("", Game.Find<BroadCastController>().broadcastList));
		Assert.False(Stage.enemyAppear);

		game.FramesUntil(() => Stage.enemyList.Count == 1, 1500);
		Assert.NotSame(rival.gameObject, Stage.enemyList[0]);
		game.Run("frames 1");
		Assert.Matches("現れました|追ってきます", string.Join("", Game.Find<BroadCastController>().broadcastList));
		Assert.False(Player.IsDead());
	}

	// 次に作られる足場を急な壁にして、走者がぶつかるまで走る
	static void RunIntoAWall (Game game) {
		Stage.presentType = "normal";
		Stage.upDown = 1;
		Stage.suddenWallInterval = 1;
		game.FramesUntil(Player.IsDead, 300);
	}

	static string[] Tickers () {
		// Reads Ticker0 to Ticker3 in order and drops the empty ones.
		return Enumerable.Range(0, 4).Select(i => Game.Text("Ticker" + i)).Where(t => t != "").ToArray();
	}

	[Fact]
	public void TickerShowsLinesWithTheSavedNamesOneAtATimeScrollingThenFillerAndTheInterview () {
		using var game = Game.InMain(Ground(3000));
		PlayerPrefs.SetString("playerName", "山田");
		PlayerPrefs.SetString("broadName", "佐々木");
		// この処理で最初の初期化になるように(同じプロセスで先に初期化されていても)
		ScriptsManager.ForceInit();
		// Nothing shows after 175 frames. By 185 one line naming the broadcaster is up, and it
		// then moves 20 to the left each frame.
		game.Run("frames 175");
		Assert.Empty(Tickers());
		game.Run("frames 10");
		Assert.Contains("佐々木", Assert.Single(Tickers()));
		var ticker = GameObject.Find("Ticker1").transform;
		float x = ticker.position.x;
		game.Run("frames 1");
		Assert.Equal(x - 20f, ticker.position.x);
		// 180 frames later the second line names the player, and after 500 more three lines are
		// up.
		game.Run("frames 180");
		Assert.Contains("山田", Tickers()[1]);
		game.Run("frames 500");
		Assert.Equal(3, Tickers().Length);

		// 途中でライバルが出ているので、インタビューはEndType 3のもの
		RunIntoAWall(game);
		Assert.Equal(3, PlayerPrefs.GetInt("EndType"));
		game.Run("frames 200");
		Assert.Contains("佐藤選手との勝負はいかがでしたか?", Tickers());
	}

	[Fact]
	public void ResultBoardShowsRewardDistanceNameRankThenButtonsRetryAndBack () {
		using var game = Game.InMain(Ground(400));
		game.Run("frames 1");
		RunIntoAWall(game);
		int distance = Control.distance;
		var show = game.Run("frames 10", "show");
		// With the default name and a short run, the board shows the lowest reward band and rank
		// 1.
		foreach (var line in new[] { "RewardTitle: 見習いランナー", "RewardSubtitle: まずは一歩から", "ResultDistance: " + distance + "m", "PlayerName: 鈴木殿", "ResultRanking: 1 位" }) {
			Assert.Contains(line, show);
		}
		Assert.False(Game.Active("RetryButton"));
		// ボタンが出るまでは押しても何もしない
		game.Run("call ResultController.OnStartButtonClicked", "frames 30");
		Assert.True(Player.IsDead());
		game.Run("frames 12");
		Assert.True(Game.Active("RetryButton") && Game.Active("BackButton") && Game.Active("TweetButton"));
		game.Run("call ResultController.OnStartButtonClicked", "frames 17");
		Assert.True(Player.IsDead());
		game.Run("frames 2");
		Assert.False(Player.IsDead());

		game.Run("frames 1");
		RunIntoAWall(game);
		game.Run("frames 60", "call ResultController.OnTitleButtonClicked", "frames 1");
		Assert.Equal("Title", EngineHost.SceneName);

		// 起動して最初の結果は一度だけ出て、ボタンはすぐ効く
		PlayerPrefs.SetInt("FirstPlay", 1);
		game.Run("frames 1", "call TitleController.OnStartButtonClicked");
		game.FramesUntil(() => EngineHost.SceneName == "Main", 20);
		Stage.mapList.AddRange(Ground(400));
		game.Run("frames 1");
		// The log length is noted before the run, so only this run's ad lines are counted.
		int log = game.Log.Length;
		RunIntoAWall(game);
		game.Run("frames 10", "call ResultController.OnStartButtonClicked", "frames 20");
		Assert.Single(Regex.Matches(game.Log.Substring(log), "ADG: show interstitial"));
		Assert.False(Player.IsDead());
	}

	[Fact]
	public void RewardBandsTakeTheLargestBoundTheDistanceExceeds () {
		using var game = new Game("Main");
		// Bounds are exclusive: 500 still gives the lowest title and 501 the next, and 10000 and
		// 10001 likewise fall in different bands.
		foreach (var (distance, title) in new[] { (99, "見習いランナー"), (500, "見習いランナー"), (501, "駆け出しランナー"), (5000, "名人ランナー"), (10000, "伝説のランナー"), (10001, "神速のランナー") }) {
			// Reloading Main each time gives a fresh ResultController, and ShowAd then fills the
			// board from the set PresentDistance.
			EngineHost.LoadScene("Main");
			PlayerPrefs.SetInt("PresentDistance", distance);
			game.Run("frames 1", "call ResultController.ShowAd");
			Assert.Equal(title, Game.Text("RewardTitle"));
		}
	}

	[Fact]
	public void PauseFreezesTheRunAndShowsResumeWhichContinuesOrGoesHome () {
		using var game = Game.InMain(Ground(1000));
		// After "pause" and "resume" the panel shows and the run stays frozen, with z and distance
		// unchanged, until OnResume.
		game.Run("frames 30", "pause", "resume");
		Assert.True(Game.Active("ResumePanel"));
		float z = Player.transform.position.z;
		int distance = Control.distance;
		game.Run("frames 30");
		Assert.Equal(z, Player.transform.position.z);
		Assert.Equal(distance, Control.distance);
		game.Run("call GameConroller.OnResume", "frames 10");
		Assert.False(Game.Active("ResumePanel"));
		Assert.True(Player.transform.position.z > z);

		game.Run("pause", "resume", "call GameConroller.OnHome", "frames 1");
		Assert.Equal("Title", EngineHost.SceneName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SaveFileStartsAtZeroAndKeepsTheLargerDistance () {
		using var game = Game.InMain();
		Assert.Contains("SavedBest: 0m", game.Run("frames 1", "show"));
		Assert.Equal("<savedata><distance>0</distance></savedata>", game.SaveFile("saveData.xml"));
		game.Run("frames 100", "call SaveController.SaveData");
		int distance = Stage.distance;
		Assert.True(distance > 0);
		Assert.Contains("<distance>" + distance + "</distance>", game.SaveFile("saveData.xml"));
		Stage.distance = distance - 1;
		game.Run("call SaveController.SaveData");
		Assert.Contains("<distance>" + distance + "</distance>", game.SaveFile("saveData.xml"));

		EngineHost.LoadScene("Main");
		Assert.Contains("SavedBest: " + distance + "m", game.Run("frames 1", "show"));
	}

	[Fact]
	public void MainCameraFollowsWithSwappingSunsAndTheTitleCameraFollowsItsTarget () {
		using (var game = Game.InMain(Ground(1000))) {
			game.Run("frames 1");
			// The two suns swap every 30 frames.
			Assert.True(Game.Active("Sun1") && !Game.Active("Sun2"));
			game.Run("frames 30");
			Assert.True(!Game.Active("Sun1") && Game.Active("Sun2"));
			game.Run("frames 30");
			Assert.True(Game.Active("Sun1") && !Game.Active("Sun2"));
			game.Run("frames 120");
			var camera = Game.Find<CameraController>().transform.position;
			// The camera stays 5 to 7 behind the runner at height 3.
			Assert.InRange(Player.transform.position.z - camera.z, 5f, 7f);
			Assert.Equal(3f, camera.y);
		}
		using (var game = new Game("Title")) {
			game.Run("frames 1");
			// With the target at x 2, z 4, the title camera settles 5 behind it at x 2, z -1, y 3.
			GameObject.Find("TitleRunner").transform.position = new Vector3(2, 0, 4);
			game.Run("frames 120");
			var camera = Game.Find<TitleCameraController>().transform.position;
			Assert.Equal(2f, camera.x, 1);
			Assert.Equal(-1f, camera.z, 1);
			Assert.Equal(3f, camera.y);
		}
	}
}
