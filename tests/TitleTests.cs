/*
 * Drives the Splash and Title scenes through Game and checks what the player sees or hears. That
 * covers logo alpha, AudioSource states, shown text, active panels, PlayerPrefs in the save file,
 * and lines the ad and URL calls write to the log. Source finds the AudioSource holding a given
 * clip so a test can ask whether that clip plays, and First throws if no source holds it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 1-5: スプラッシュ、タイトル、パネル、設定と音、関連アプリ
public class TitleTests {
	static AudioSource Source (AudioClip clip) {
		return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().First(s => s.clip == clip);
	}

	[Fact]
	public void SplashFadesInPlaysItsClipFadesOutAndLoadsTitle () {
		using var game = new Game();
		var logo = Game.Find<SplashController>().GetComponent<Image>();
		// After 10 frames the logo is partly faded in and by 70 its clip plays. At 150 the scene
		// is still Splash, and by 170 it is Title.
		game.Run("frames 10");
		Assert.InRange(logo.color.a, 0.1f, 0.9f);
		game.Run("frames 60");
		Assert.True(logo.GetComponent<AudioSource>().isPlaying);
		game.Run("frames 80");
		Assert.Equal("Splash", EngineHost.SceneName);
		game.Run("frames 20");
		Assert.Equal("Title", EngineHost.SceneName);
		// By then each ad object has logged its init line.
		foreach (var init in new[] { "ADG: init interstitial", "ADG: init banner", "ADG2: init banner", "ADG3: init banner" }) {
			Assert.Contains(init, game.Log);
		}

		// 1.5秒より短い音でも、終われば次へ
		EngineHost.LoadScene("Splash");
		// With this shorter clip, 200 frames still end on Title.
		Game.Find<SplashController>().splashClip = new AudioClip(1f);
		game.Run("frames 200");
		Assert.Equal("Title", EngineHost.SceneName);
	}

	[Fact]
	public void TitleShowsBestAndRankPlaysBgmAndStartsMainAfterTheStartSound () {
		using var game = new Game();
		// 1234 is shown with a thousands separator, and one other player's 5000 puts this player
		// at rank 2.
		PlayerPrefs.SetInt("Distance", 1234);
		RankingService.AddPlayer("他の人", "Score1", 5000);
		EngineHost.LoadScene("Title");
		var show = game.Run("frames 1", "show");
		Assert.Contains("BestDistance: 1,234m", show);
		Assert.Contains("Ranking: 2 位", show);
		var sound = Game.Find<SoundController>();
		Assert.True(Source(sound.bgmClip).isPlaying);

		game.Run("call TitleController.OnStartButtonClicked");
		Assert.True(Source(sound.startClip).isPlaying);
		// The start sound delays the switch: the scene is still Title after 16 frames and Main by
		// 20.
		game.Run("frames 16");
		Assert.Equal("Title", EngineHost.SceneName);
		game.Run("frames 4");
		Assert.Equal("Main", EngineHost.SceneName);
	}

	[Fact]
	public void NoBestDistanceShowsNoRecord () {
		using var game = new Game("Title");
		// With no Distance saved, the best shows the no-record text.
		Assert.Contains("BestDistance: 記録なし", game.Run("frames 1", "show"));
	}

	[Fact]
	public void TitlePanelsOpenAndCloseAndRegistrationIsSaved () {
		using var game = new Game("Title");
		game.Run("frames 1", "call TitleController.ClickRankOn");
		Assert.True(Game.Active("RankingPanel"));
		// ShowPresentRank logs rank 1 for the guest name with score 0.
		game.Run("call TitleController.ShowPresentRank");
		Assert.Contains("RankingService Score1: 1 ゲスト 0", game.Log);
		game.Run("call TitleController.ClickRankOff");
		Assert.False(Game.Active("RankingPanel"));

		game.Run("call TitleController.ClickRegOn");
		Assert.True(Game.Active("RegistrationPanel"));
		game.Run("call TitleController.ClickRegOff");
		Assert.False(Game.Active("RegistrationPanel"));
		// OK closes the panel and writes isReg as 1 to the save file.
		game.Run("call TitleController.ClickRegOn", "call TitleController.ClickRegOk");
		Assert.False(Game.Active("RegistrationPanel"));
		Assert.Contains("\"isReg\":1", game.SaveFile("PlayerPrefs.json"));

		// The log length is noted first so that only lines written while opening settings are
		// checked, and all three banners must hide.
		var before = game.Log.Length;
		game.Run("call TitleController.ClickSettingOn");
		Assert.True(Game.Active("SettingPanel"));
		var log = game.Log.Substring(before);
		foreach (var hide in new[] { "ADG: hide banner", "ADG2: hide banner", "ADG3: hide banner" }) Assert.Contains(hide, log);
	}

	[Fact]
	public void SettingsShowEditAndSaveTheNames () {
		using var game = new Game();
		PlayerPrefs.SetString("enemyName", "高橋");
		// 最初の走りの後のように、実況の変数は前の名前で読まれている
		ScriptsManager.ForceInit();
		EngineHost.LoadScene("Title");
		game.Run("frames 1", "call TitleController.ClickSettingOn", "frames 1");
		var settings = Game.Find<SettingController>();
		// The saved rival name shows, and the other two fields show their defaults.
		Assert.Equal(new[] { "鈴木", "高橋", "田中" }, new[] { settings.playerName.text, settings.enemyName.text, settings.broadName.text });

		// An 11-character player name is refused: the message shows, its label's green drops to 0
		// and the panel stays open.
		game.Run("set SettingController.playerName 十一文字の名前ですよね", "call SettingController.OnClickButton");
		Assert.Equal("10文字以下に入力してください。", settings.explainTxt.text);
		Assert.Equal(0f, settings.playerTxt.color.g);
		Assert.True(Game.Active("SettingPanel"));

		// An empty rival name keeps the saved one. The other two names are stored, passed to
		// RankingService and written to the save file.
		game.Run("set SettingController.playerName 山田", "set SettingController.enemyName", "set SettingController.broadName 佐々木",
			"call SettingController.OnClickButton");
		Assert.False(Game.Active("SettingPanel"));
		Assert.Equal(new[] { "山田", "高橋", "佐々木" }, new[] { PlayerPrefs.GetString("playerName"), PlayerPrefs.GetString("enemyName"), PlayerPrefs.GetString("broadName") });
		Assert.Equal("山田", RankingService.NameOf());
		Assert.Contains("山田", game.SaveFile("PlayerPrefs.json"));

		// 次の走りの実況は新しい名前で
		EngineHost.LoadScene("Main");
		game.Run("frames 1");
		var lines = Game.Find<BroadCastController>().broadcastList;
		Assert.Contains("佐々木", lines[0]);
		Assert.Contains("山田", lines[1]);
	}

	[Fact]
	public void SoundSwitchesOffAndOnIsRememberedAndTheButtonShowsIt () {
		using var game = new Game("Title");
		game.Run("frames 1", "call TitleController.ClickSettingOn", "frames 1");
		var sound = Game.Find<SoundController>();
		var button = Game.Find<SoundButtonController>();
		// The music slider at 0 stops the title music and the button shows its off image. The
		// effects slider at 0 keeps the start sound from playing.
		game.Run("set SettingController.soundSld 0", "call SettingController.OnClickSound", "call SoundButtonController.OnClickBtn");
		Assert.False(Source(sound.bgmClip).isPlaying);
		Assert.Same(button.offImage.sprite, button.GetComponent<Image>().sprite);
		game.Run("set SettingController.soundSldSE 0", "call SettingController.OnClickSoundSE");
		sound.PlaySe("start");
		Assert.False(Source(sound.startClip).isPlaying);

		// After a reload both sliders read 0, the music stays off and the button still shows off.
		EngineHost.LoadScene("Title");
		game.Run("frames 1", "call TitleController.ClickSettingOn", "frames 1");
		var settings = Game.Find<SettingController>();
		Assert.Equal(new[] { 0f, 0f }, new[] { settings.soundSld.value, settings.soundSldSE.value });
		Assert.False(Source(Game.Find<SoundController>().bgmClip).isPlaying);
		Assert.Same(Game.Find<SoundButtonController>().offImage.sprite, Game.Find<SoundButtonController>().GetComponent<Image>().sprite);

		// Setting the slider to 0.4 and pressing the button ends with the slider at 1, the music
		// playing and the on image shown.
		game.Run("set SettingController.soundSld 0.4", "call SettingController.OnClickSound", "call SoundButtonController.OnClickBtn");
		Assert.Equal(1f, settings.soundSld.value);
		Assert.True(Source(Game.Find<SoundController>().bgmClip).isPlaying);
		Assert.Same(Game.Find<SoundButtonController>().onImage.sprite, Game.Find<SoundButtonController>().GetComponent<Image>().sprite);

		// 走りの曲も止まる
		EngineHost.LoadScene("Main");
		game.Run("frames 1");
		Assert.True(Source(Game.Find<SoundController>().bgmClip2).isPlaying);
		// SetSoundOff also stops the run's music.
		game.Run("call SoundController.SetSoundOff");
		Assert.False(Source(Game.Find<SoundController>().bgmClip2).isPlaying);
	}

	[Fact]
	public void RelatedAppsPanelOpensClosesAndOpensStorePages () {
		using var game = new Game("Title");
		// Opening the panel swaps the two app buttons for the panel and its close button.
		game.Run("frames 1", "call CharisoAd.OnButtonClicked");
		Assert.True(Game.Active("RelatedAppsPanel") && Game.Active("RelatedAppsCloseButton"));
		Assert.False(Game.Active("RelatedAppsButton") || Game.Active("ChariPZButton"));
		// Each store link is logged through OpenURL.
		game.Run("call CharisoAd.OnClickedChari3d2", "call CharisoAd.OnClickedMore");
		Assert.Contains("OpenURL: market://details?id=com.solrefen.chariso3dii", game.Log);
		Assert.Contains("OpenURL: market://search?q=pub:Solrefen+Corporation", game.Log);
		// A second click closes the panel and brings the button back.
		game.Run("call CharisoAd.OnButtonClicked");
		Assert.False(Game.Active("RelatedAppsPanel") || Game.Active("RelatedAppsCloseButton"));
		Assert.True(Game.Active("RelatedAppsButton"));
	}
}
