/*
 * Shows the end-of-run result board. Start sets the player label and the initial rank text from
 * RankingManager. ShowAd is called repeatedly by PlayerController after death, but a flag lets it
 * run only once: it fills distance and reward text, starts the interview, hides the buttons for a
 * delay and makes the ad calls. Update then shows the buttons after startBtnTime, loads the Main
 * scene 0.3 s after the start button, and polls Score1Txt to update the rank.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResultController : MonoBehaviour
{
	//電光掲示板
	public GameObject resultPannel;
	public Text txt1;
	public Text txt2;
	public Text PlayerTxt;
	public Text txtDistance;
	public Text txtInterview;//インタビューテキスト
	public Text txtRanking;
	public List<string> shouList = new List<string>();
	public List<string> broadcastList = new List<string>();
	private Dictionary<int, string> broadList = new Dictionary<int, string>();
	private int presentDistance;

	//ゲームスタートのfloat時間
	private float startBtnTime;
	private bool isResultShow;
	private bool isShowOneTime;//リザルト初回のみ

	private string playerName;

	//ゲームスタート
	public GameObject startBtn;
	//タイトルへ戻るボタン
	public GameObject backBtn;
	//ツイートボタン
	public GameObject twitterBtn;

	private bool isShowStartBtn;

	//放送系
	public BroadCastController broadcast;

	//SE
	public SoundController soundCtl;

	//画面遷移のウエイト
	private float waitTime;
	private bool isClicked;

	//lobiのランキング取得のウエイトタイム
	private float waitTimeLobi;
	private bool isGetScore1;

	// Use this for initialization
	void Start()
	{
		//プレイヤー名
		playerName = "鈴木";
		// A stored name replaces the default only when it is not empty.
		if (PlayerPrefs.GetString("playerName") != string.Empty)
		{
			playerName = PlayerPrefs.GetString("playerName");
		}
		PlayerTxt.text = playerName + "殿";

		//画面遷移用に経由時間
		waitTime = 0.3f;
		isClicked = false;//アクティブ

		//Lobiランキング設定の時間
		waitTimeLobi = 0.5f;

		//整数の記録があるなら
		int rankScore = RankingManager.Instance.MyRankList[RankingManager.RankingType.Score1];
		// A rank above 0 means a Score1 rank exists. On a high score a placeholder is shown until
		// Update finds a new rank in Score1Txt.
		if (rankScore > 0)
		{
			//ハイスコアだったら
			//ランキング登録は背景で、通信中...とテキスト表示
			if (PlayerPrefs.GetInt("IsHighScore") == 1)
			{
				txtRanking.text = "通信中...";
			}
			else
			{
				//スコア表示（ハイスコアでないから、通信表示をスキップする）
				txtRanking.text = rankScore + " 位";
			}
		}
		else
		{
			txtRanking.text = string.Empty;
		}
		isGetScore1 = false;
	}

	public void ShowAd()//PlayerControllerから遅れて実行しているメソッド
	{
		//リザルトボードを表示一度きり
		if (!isShowOneTime)
		{
			//電光掲示板
			resultPannel.SetActive(true);

			//ゲームの距離取得
			int gScore = PlayerPrefs.GetInt("PresentDistance");
			SetRewardTxt(gScore);
			if (gScore > 0)
			{
				txtDistance.text = string.Format("{0:#,##0}", gScore) + "m";
			}

			//放送のメソッド
			broadcast.SetInterview();

			//フラグがたったら
			if (PlayerPrefs.GetInt("FirstPlay") == 1)
			{
				//フラグリセット保存して
				PlayerPrefs.SetInt("FirstPlay", 0);
				PlayerPrefs.Save();
			}
			else
			{
				//リザルト初回なのでスタートなどは表示しない
				startBtn.SetActive(false);
				backBtn.SetActive(false);
				twitterBtn.SetActive(false);
				startBtnTime = 0.7f;//リザルトを表示した時間分スタートまで待つ
				isShowStartBtn = false;
			}
			//リザルトを表示する準備
			isResultShow = true;
			isShowOneTime = true;
			
			//スクリーンショットを保存
			Application.CaptureScreenshot("screenShot.png");
			//バナー非表示
			ADGUnitySDK2.hideADG();
			//ポーズ
			ADGUnitySDK2.pauseADG();
			//インタースティシャル表示
			ADGUnitySDK.showInterADG();
			//別のバナー表示
			ADGUnitySDK3.showADG();
			ADGUnitySDK3.resumeADG();
		}
	}

	void Update()
	{
		//ゲーム終了してから、スタートボタンと、戻るボタンと、ツイートボタンを遅延表示
		if (isResultShow)
		{
			startBtnTime -= Time.deltaTime;
			//ボタンたちを表示する時間を過ぎたら
			if (startBtnTime < 0f && !isShowStartBtn)
			{
				isShowStartBtn = true;
				startBtn.SetActive(true);
				backBtn.SetActive(true);
				twitterBtn.SetActive(true);
			}

			// After the start button, the scene loads only once waitTime has run down across later
			// frames.
			if (isClicked)
			{
				waitTime -= Time.deltaTime;

				if (waitTime < 0f)
				{
					SceneManager.LoadScene("Main");
				}
			}

			// Polls each frame until a positive rank appears in Score1Txt, then stops.
			if (!isGetScore1)
			{
				if (PlayerPrefs.GetInt("Score1Txt") > 0)
				{
					txtRanking.text = PlayerPrefs.GetInt("Score1Txt") + " 位";
					isGetScore1 = true;
				}
			}
		}
	}

	//ゲームオーバー距離から報酬テキストを表示する
	private void SetRewardTxt(int gScore)
	{
		// Picks the largest threshold the distance is strictly greater than. For example, 4500
		// gives 4000, exactly 5000 also gives 4000, and anything up to 500 gives 100.
		int num = 0;
		//１万m
		if (gScore > 10000) { num = 10000; }
		//5000m
		else if (gScore > 5000) { num = 5000; }
		else if (gScore > 4000) { num = 4000; }
		else if (gScore > 3000) { num = 3000; }
		else if (gScore > 2000) { num = 2000; }
		else if (gScore > 1000) { num = 1000; }
		else if (gScore > 500) { num = 500; }
		else if (gScore >= 100) { num = 100; }
		else if (gScore < 100) { num = 100; }
		ScriptsManager.OnEventWithCond("on_reward", shouList, num);

		// Needs at least two entries in shouList; the two entries are shown and joined as the
		// tweet text.
		txt1.text = shouList[0];
		txt2.text = shouList[1];

		//ツイート用
		PlayerPrefs.SetString("RewordTxt", shouList[0] + shouList[1]);
	}

	//インタビュー用……お蔵入り
	private int getRand()
	{
		return UnityEngine.Random.Range(0, int.MaxValue);
	}

	//スタートButton(OnClick)
	public void OnStartButtonClicked()
	{
		//表示カウンター中にタッチされたら無視する
		if (startBtnTime > 0f) { return; }

		ADGUnitySDK3.hideADG();
		ADGUnitySDK3.pauseADG();
		//SE
		soundCtl.PlaySe("start");
		isClicked = true;
	}

	//タイトルButton(OnClick)
	public void OnTitleButtonClicked()
	{
		//表示カウンター中にタッチされたら無視する
		if (startBtnTime > 0f) { return; }

		ADGUnitySDK3.hideADG();
		ADGUnitySDK3.pauseADG();
		// Unlike the start button, this loads the Title scene immediately.
		SceneManager.LoadScene("Title");
	}
}
