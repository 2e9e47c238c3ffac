// The host's part of the scenes: what Unity's scene files and inspector would hold. Objects, tags,
// names and the public fields that the scripts read; blank sprites and silent 2-second clips.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	// 走者とコースの数値(インスペクタ相当)
	const float StepOffset = 0.12f;
	const float CubuYSize = 2.5f;
	const float TipSize = 0.16f;

	public static void Register () {
		EngineHost.RegisterScene("Splash", BuildSplash);
		EngineHost.RegisterScene("Title", BuildTitle);
		EngineHost.RegisterScene("Main", BuildMain);
	}

	static GameObject Obj (string name, GameObject parent = null, string tag = null, bool active = true) {
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (tag != null) go.tag = tag;
		go.SetActive(active);
		return go;
	}

	static Text Label (string name, GameObject parent = null, string text = "") {
		var label = Obj(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Image Picture (string name, GameObject parent = null) {
		var image = Obj(name, parent).AddComponent<Image>();
		image.sprite = new Sprite();
		return image;
	}

	static AudioClip Clip () { return new AudioClip(2f); }

	static void BuildSplash () {
		var logo = Picture("SplashLogo");
		logo.gameObject.AddComponent<SplashController>().splashClip = Clip();
	}

	static SoundController Sound () {
		var sound = Obj("SoundController", null, "SoundCtl").AddComponent<SoundController>();
		sound.bgmClip = Clip();
		sound.bgmClip2 = Clip();
		sound.jump1Clip = Clip();
		sound.jump2Clip = Clip();
		sound.jump3Clip = Clip();
		sound.deadClip1 = Clip();
		sound.deadClip2 = Clip();
		sound.landingClip = Clip();
		sound.startClip = Clip();
		return sound;
	}

	static void BuildTitle () {
		Obj("RankingManager").AddComponent<RankingManager>();
		var analytics = Obj("GoogleAnalytics").AddComponent<GoogleAnalyticsV3>();
		Sound();

		var target = Obj("TitleRunner");
		var camera = Obj("TitleCamera", null, "MainCamera").AddComponent<TitleCameraController>();
		camera.transform.position = new Vector3(0, 3, -5);
		camera.target = target;
		camera.followSpeed = 6;

		var setting = Obj("SettingPanel", null, null, false);
		var settings = setting.AddComponent<SettingController>();
		settings.settingPanel = setting;
		settings.playerName = Obj("PlayerNameInput", setting).AddComponent<InputField>();
		settings.enemyName = Obj("EnemyNameInput", setting).AddComponent<InputField>();
		settings.broadName = Obj("BroadNameInput", setting).AddComponent<InputField>();
		settings.playerTxt = Label("PlayerNameLabel", setting, "プレイヤー名");
		settings.enemyTxt = Label("EnemyNameLabel", setting, "ライバル名");
		settings.broadTxt = Label("BroadNameLabel", setting, "実況名");
		settings.explainTxt = Label("ExplainText", setting);
		settings.soundSld = Obj("BgmSlider", setting).AddComponent<Slider>();
		settings.soundSldSE = Obj("SeSlider", setting).AddComponent<Slider>();
		Obj("SettingOkButton", setting);

		var title = Obj("TitleController").AddComponent<TitleController>();
		title.googleAnalytics = analytics;
		title.scoreLabel = Label("BestDistance");
		title.ranking = Label("Ranking");
		title.touchScreen = Label("TouchScreen");
		title.setting = setting;
		title.rank = Obj("RankingPanel");
		Obj("RankingBoardButton", title.rank);
		Obj("RankingCloseButton", title.rank);
		title.reg = Obj("RegistrationPanel");
		Obj("RegistrationOkButton", title.reg);
		title.regBtn = Obj("RegistrationButton");
		title.adBtnAppStore = Obj("AppStoreButton");
		title.scrollBar = Obj("ScrollBar");
		Obj("StartButton");

		var soundButton = Picture("SoundButton").gameObject.AddComponent<SoundButtonController>();
		soundButton.onImage = Picture("SoundOnImage");
		soundButton.offImage = Picture("SoundOffImage");

		var ad = Obj("CharisoAd").AddComponent<CharisoAd>();
		ad.adPannel = Obj("RelatedAppsPanel", null, null, false);
		ad.adBtn = Obj("RelatedAppsButton");
		ad.adCBtn = Obj("RelatedAppsCloseButton");
		ad.btnChari1 = Obj("Chari3rdButton", ad.adPannel);
		ad.btnChari2 = Obj("ChariNewButton", ad.adPannel);
		ad.btnChari3 = Obj("Chari3d1Button", ad.adPannel);
		ad.btnChari4 = Obj("Chari3d2Button", ad.adPannel);
		ad.btnChari5 = Obj("Chari3d3Button", ad.adPannel);
		ad.btnChari6 = Obj("ChariDx1Button", ad.adPannel);
		ad.btnChari7 = Obj("ChariDx2Button", ad.adPannel);
		ad.btnChari8 = Obj("ChariGUButton", ad.adPannel);
		ad.btnChari9 = Obj("ChariPZLButton", ad.adPannel);
		ad.btnChari10 = Obj("ChariPZButton", ad.adPannel);
		Obj("MoreButton", ad.adPannel);
	}

	static void BuildMain () {
		Obj("RankingManager").AddComponent<RankingManager>();
		var analytics = Obj("GoogleAnalytics").AddComponent<GoogleAnalyticsV3>();
		var sound = Sound();

		// コースは走者より先に更新する(足場ができてから走者が落ちる)
		var stage = Obj("StageGenerator", null, "StageGene").AddComponent<StageGenerator>();
		var playerOb = Obj("Player", null, "Player");
		playerOb.transform.position = new Vector3(0, 1, 0);
		var body = Body(playerOb);
		playerOb.AddComponent<Animator>();
		var player = playerOb.AddComponent<PlayerController>();
		player.googleAnalytics = analytics;
		player.charBody = body;
		player.gravity = 20;
		player.speedZ = 10;
		player.speedJump = 15;
		player.accelerationZ = 50;

		stage.character = playerOb.transform;
		stage.player = player;
		stage.stageTips = new[] { GroundTip() };
		stage.stageTipsHole = new[] { HoleTip() };
		stage.enemyTips = new[] { Rival() };
		stage.startTipIndex = 0;
		stage.preInstantiate = 60;
		stage.yData = 1;
		stage.cubuYSize = CubuYSize;
		var end = Obj("StageEnd", null, "StageEnd").AddComponent<BoxCollider>();
		end.isTrigger = true;
		end.center = new Vector3(0, -20, 0);
		end.size = new Vector3(100, 24, 1000000);

		var resume = Obj("ResumePanel");
		Obj("ResumeButton", resume);
		Obj("HomeButton", resume);
		var game = Obj("GameController", null, "GameController").AddComponent<GameConroller>();
		game.player = player;
		game.resumePannel = resume;
		game.scoreLabel = Label("Distance");

		var camera = Obj("MainCamera", null, "MainCamera").AddComponent<CameraController>();
		camera.transform.position = new Vector3(0, 3, -5);
		camera.target = playerOb;
		camera.followSpeed = 5;
		camera.sun1 = Obj("Sun1");
		camera.sun2 = Obj("Sun2");
		Obj("SubCamera").AddComponent<SubCareraCloudController>();

		var broadcast = Obj("Broadcast", null, "Broadcast").AddComponent<BroadCastController>();
		broadcast.player = player;
		broadcast.broadTxt = new Text[4];
		for (int i = 0; i < 4; i++) broadcast.broadTxt[i] = Label("Ticker" + i);
		broadcast.standardImg = Picture("TickerStandard");

		var result = Obj("ResultController").AddComponent<ResultController>();
		result.resultPannel = Obj("ResultBoard", null, null, false);
		result.txt1 = Label("RewardTitle", result.resultPannel);
		result.txt2 = Label("RewardSubtitle", result.resultPannel);
		result.PlayerTxt = Label("PlayerName", result.resultPannel);
		result.txtDistance = Label("ResultDistance", result.resultPannel);
		result.txtRanking = Label("ResultRanking", result.resultPannel);
		result.startBtn = Obj("RetryButton", result.resultPannel);
		result.backBtn = Obj("BackButton", result.resultPannel);
		result.twitterBtn = Obj("TweetButton", result.resultPannel);
		result.broadcast = broadcast;
		result.soundCtl = sound;
		player.resultCtl = result;
		player.broadcast = broadcast;

		Obj("SaveController").AddComponent<SaveController>().scoreLabel = Label("SavedBest");

		player.BtnJump = Picture("JumpButton");
		player.gageBtnSet = Obj("GageBtnSet");
		Obj("SliderRight", player.gageBtnSet).AddComponent<Slider>();
		Obj("SliderLeft", player.gageBtnSet).AddComponent<Slider>();
		player.sliderBCenter = Gage("SliderBCenter", player.gageBtnSet, 0);
		player.sliderBLeft = Gage("SliderBLeft", player.gageBtnSet, -100);
		player.sliderBRight = Gage("SliderBRight", player.gageBtnSet, 100);
	}

	static Image Gage (string name, GameObject parent, float x) {
		var image = Picture(name, parent);
		image.transform.position = new Vector3(x, 0, 0);
		return image;
	}

	static GameObject Body (GameObject owner) {
		var controller = owner.AddComponent<CharacterController>();
		controller.radius = 0.2f;
		controller.height = 0.5f;
		controller.center = new Vector3(0, 0.25f, 0);
		controller.stepOffset = StepOffset;
		return Obj("Body", owner);
	}

	// 地面: 上面がyの、高さ2*cubuYSize、奥行きStageTipSizeの箱。前面に上面のstepOffset下までの壁
	static GameObject GroundTip () {
		var tip = Obj("GroundTip", null, "Stage");
		Box(tip, false, CubuYSize * 2);
		var wall = Obj("Wall", tip, "Wall").AddComponent<BoxCollider>();
		wall.center = new Vector3(0, -StepOffset / 2, 0.01f);
		wall.size = new Vector3(1, CubuYSize * 2 - StepOffset, 0.02f);
		return EngineHost.MakePrefab(tip);
	}

	static GameObject HoleTip () {
		var tip = Obj("HoleTip", null, "Hole");
		Box(tip, true, CubuYSize * 2);
		return EngineHost.MakePrefab(tip);
	}

	static BoxCollider Box (GameObject go, bool trigger, float height) {
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = trigger;
		box.center = new Vector3(0, 0, TipSize / 2);
		box.size = new Vector3(1, height, TipSize);
		return box;
	}

	static GameObject Rival () {
		var rival = Obj("Rival", null, "Enemy");
		var body = Body(rival);
		rival.AddComponent<Animator>();
		var enemy = rival.AddComponent<EnemyController>();
		enemy.charBody = body;
		enemy.gravity = 20;
		enemy.speedZ = 10;
		enemy.speedJump = 15;
		enemy.accelerationZ = 50;
		// 少し前の下で穴を見つける
		var sensor = Obj("HoleSensor", rival).AddComponent<BoxCollider>();
		sensor.isTrigger = true;
		sensor.center = new Vector3(0, -0.25f, 0.5f);
		sensor.size = new Vector3(0.2f, 0.3f, 0.2f);
		sensor.gameObject.AddComponent<EnemyTriggerCon>().enemyCtl = enemy;
		return EngineHost.MakePrefab(rival);
	}
}
