/*
 * Checks the numeric rules behind a run through Game. Start enters Main on a flat course of the
 * given number of ground tiles, and the last two tests use the Title scene. Each test advances
 * frames or calls handlers, then compares what it reads against fixed limits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// 仕事の土台になる規則: 速さの段階と上限、連続ジャンプの時間窓、ドラッグの閾値、コースの高さ、順位、名前の長さ
public class RuleTests {
	static Game Start (int ground) { return Game.InMain(Enumerable.Repeat(1, ground).ToArray()); }

	static PlayerController Player { get { return Game.Find<PlayerController>(); } }
	static GameConroller Control { get { return Game.Find<GameConroller>(); } }

	[Fact]
	public void SpeedStepsUpBy0001Every500mUpToTheCap () {
		using var game = Start(20000);
		// 2002 frames cover about 1000 m, which is two steps of 0.001: 0.013 + 0.002 = 0.015.
		game.Run("frames 2002");
		Assert.InRange(Control.distance, 1000, 1010);
		Assert.Equal(0.015f, Control.timePlayer, 5);
		game.Run("frames 10500");
		// 10500 more frames take the speed to the cap of 0.0247 and no further.
		Assert.Equal(0.0247f, Control.timePlayer, 5);
		Assert.False(Player.IsDead());
	}

	[Fact]
	public void ChainedJumpsNeedAPressInTheWindowAndStopAfterTwenty () {
		using var game = Start(3000);
		game.Run("frames 10", "key space", "frames 3", "key space", "frames 1");
		Assert.Equal(2, Player.countJump);
		// 早すぎる(0.136秒以内)、そして遅すぎる(0.21秒より後)
		game.Run("frames 4", "key space", "frames 1");
		Assert.Equal(2, Player.countJump);
		game.Run("frames 11", "key space", "frames 1");
		Assert.Equal(2, Player.countJump);

		// After 120 frames on the ground, a new double jump starts the count at 2. Twenty presses
		// 12 frames apart then leave it at 20.
		game.Run("frames 120", "key space", "frames 3", "key space", "frames 1");
		Assert.Equal(2, Player.countJump);
		for (int i = 0; i < 20; i++) game.Run("frames 11", "key space", "frames 1");
		Assert.Equal(20, Player.countJump);
	}

	[Fact]
	public void ADragUnder10pxDoesNothingAndAPartialDragMovesTheKnobPartWay () {
		using var game = Start(1000);
		game.Run("frames 10", "mouse 500", "call PlayerController.OnMouseDown", "mouse 495", "call PlayerController.OnMouseDrag", "frames 1");
		Assert.Equal(0.013f, Control.timePlayer, 5);
		// From 500 to 395 is 105 px, so the knob sits at -50 and speed drops by 15%, from 0.013 to
		// 0.01105.
		game.Run("mouse 395", "call PlayerController.OnMouseDrag", "frames 1");
		Assert.Equal(-50f, GameObject.Find("SliderBCenter").transform.position.x, 3);
		Assert.Equal(0.013f - 0.013f * 1.5f / 10f, Control.timePlayer, 5);
	}

	[Fact]
	public void CourseHeightStaysWithin0And7 () {
		using var game = Start(3000);
		var stage = Game.Find<StageGenerator>();
		game.Run("frames 1");
		// 400 frames of rising reach the top height of 7. 400 frames of falling bring it to
		// between 0 and 0.1, with every tile top (y + 2.5) at -0.21 or above.
		stage.upDown = 1;
		game.Run("frames 400");
		Assert.Equal(7f, stage.yData, 3);
		stage.upDown = -1;
		game.Run("frames 400");
		Assert.InRange(stage.generatedStageList.Min(t => t.transform.position.y + 2.5f), -0.21f, 7f);
		Assert.InRange(stage.yData, 0f, 0.1f);
		Assert.False(Player.IsDead());
	}

	[Fact]
	public void TheTitlesZeroScoreKeepsTheBetterScoreAlreadyHeld () {
		using var game = new Game("Title");
		game.Run("frames 1");
		Game.Find<RankingManager>().SendRanking(RankingManager.RankingType.Score1, 3000);
		// The other player's 2000 ranks below the 3000 already sent, so rank 1 holds only if the
		// title's own send of 0 does not replace it.
		RankingService.AddPlayer("他の人", "Score1", 2000);
		EngineHost.LoadScene("Title");
		Assert.Contains("Ranking: 1 位", game.Run("frames 1", "show"));
	}

	[Fact]
	public void EachNameHasItsOwnLengthLimit () {
		using var game = new Game("Title");
		game.Run("frames 1", "call TitleController.ClickSettingOn", "frames 1");
		var settings = Game.Find<SettingController>();
		// An 11-character rival name fails the limit of 10 and its label's green drops to 0, while
		// the valid player name is still saved.
		game.Run("set SettingController.playerName 山田", "set SettingController.enemyName 十一文字の名前ですよね", "call SettingController.OnClickButton");
		Assert.Equal(("10文字以下に入力してください。", 0f, "山田"), (settings.explainTxt.text, settings.enemyTxt.color.g, PlayerPrefs.GetString("playerName")));
		game.Run("set SettingController.enemyName 高橋", "set SettingController.broadName 六文字の名前", "call SettingController.OnClickButton");
		// The broadcaster name has a limit of 5, and the panel stays open.
		Assert.Equal(("5文字以下に入力してください。", 0f), (settings.explainTxt.text, settings.broadTxt.color.g));
		Assert.True(Game.Active("SettingPanel"));
	}
}
