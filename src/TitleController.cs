/*
 * Runs the title screen: logs analytics, shows the stored best distance, fetches the player's rank
 * and loads Main shortly after a start click. Background music starts on the first Update, which
 * also finds the sound controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class TitleController : MonoBehaviour {
	// 前回のプレーで記録した走行距離を表示するラベル

	public Text scoreLabel;

	public GameObject soundOb;
	public SoundController soundCtl;
	public GoogleAnalyticsV3 googleAnalytics;

	public Toggle radio1;
	public Toggle radio2;
	public Toggle radio3;

	public GameObject rank;
	public GameObject setting;
	public GameObject reg;
	public GameObject regBtn;

	public Text no1;
	public Text no2;
	public Text no3;
	public Text no4;
	public Text no5;
	public Text no6;

	public Text ranking;
	public Text touchScreen;

	private float waitTime;
	private bool isClicked;

	private int myRank;

	private bool isGetRank;
	private bool isGetScore1;
	private bool isOneTimeProcess;
	public GameObject adBtnAppStore;
	public GameObject adBtnGooglePlay;
	public GameObject scrollBar;

	private int isReg;
	private int cnt;

	void Start () {

		googleAnalytics.LogScreen("Title Screen");
		googleAnalytics.LogEvent("title","test","test", 1L);
		googleAnalytics.DispatchHits();

		isOneTimeProcess = false;

		waitTime = 0.3f;
		isClicked = false;
		if (PlayerPrefs.GetInt("Distance") > 0) {
			// For example, 12345 is shown as 12,345m.
			scoreLabel.text = string.Format("{0:#,##0}", PlayerPrefs.GetInt("Distance")) + "m";
		} else {
			scoreLabel.text = "記録なし";
		}

		isReg = PlayerPrefs.GetInt("isReg");
		isReg = 1;
		reg.SetActive (false);
		regBtn.SetActive (false);
		isGetScore1 = true;
		cnt = 0;
		adBtnAppStore.SetActive (false);
		rank.SetActive (false);
		scrollBar.SetActive (false);

		string name = "ゲスト";
		if (PlayerPrefs.GetString ("playerName") != string.Empty) {
			name = PlayerPrefs.GetString ("playerName");
		}
		// Calls SighUp with the stored name or the guest default, then reads the cached Score1
		// rank; a value of zero or less starts the fetch in Update.
		SingletonMonoBehaviour<RankingManager>.Instance.SighUp (name);
		myRank = SingletonMonoBehaviour<RankingManager>.Instance.MyRankList [RankingManager.RankingType.Score1];

		if (myRank > 0) {
			if (isReg == 1) {
				ranking.text = myRank + "位";
				isGetRank = true;
			} else {
				ranking.text = "ランクなし";
				isGetRank = true;
			}
		} else {
			if (isReg == 1) {
				ranking.text = "通信中...";
				isGetRank = false;
			} else {
				ranking.text = "ランクなし";
				isGetRank = true;
			}

		}
			


		ADGUnitySDK.showADG ();
	}


	void Update () {
		if (isReg != 1) {
			cnt++;
			// Blanks the prompt for 19 of every 40 frames, which makes it blink.
			if (cnt % 40 > 20) {
				touchScreen.text = string.Empty;
			} else {
				touchScreen.text = "TOUCH TO START";
			}
		}

		// soundCtl is found here on the first frame, so OnStartButtonClicked depends on Update
		// having run once.
		if (!isOneTimeProcess) {
			isOneTimeProcess = true;
			soundOb = GameObject.FindGameObjectWithTag ("SoundCtl");
			soundCtl = soundOb.GetComponent<SoundController> ();
			soundCtl.PlayBgm ("bgm");
		}

		// Waits 0.3 seconds after the click, letting the start sound play before Main loads.
		if (isClicked) {
			waitTime -= Time.deltaTime;

			if (waitTime < 0.0f) {
				SceneManager.LoadScene ("Main");
			}
		}

		// Score1Txt is zeroed before the send, so the polling below shows only a rank written
		// after this request.
		if (!isGetRank) {
			isGetRank = true;
			PlayerPrefs.SetInt ("Score1Txt", 0);
			PlayerPrefs.Save ();
			SingletonMonoBehaviour<RankingManager>.Instance.SendRanking (RankingManager.RankingType.Score1, 0);
			isGetScore1 = false;
		}

		if (!isGetScore1) {
			if (PlayerPrefs.GetInt ("Score1Txt") > 0) {
				ranking.text = PlayerPrefs.GetInt ("Score1Txt") + " 位";
				isGetScore1 = true;
						
			}
		}
	}
		
	public void OnStartButtonClicked(){
		soundCtl.PlaySe("start");
		isClicked = true;
	}

	public void ClickRankOn(){
		rank.SetActive (true);
	}

	public void ClickRankOff(){
		rank.SetActive (false);
	}

	/// <summary>
	/// Hides all three ad banners while settings are open.
	/// </summary>
	public void ClickSettingOn(){
		setting.SetActive (true);
		ADGUnitySDK.hideADG ();
		ADGUnitySDK2.hideADG ();
		ADGUnitySDK3.hideADG ();
	}

	public void ShowPresentRank(){
		SingletonMonoBehaviour<RankingManager>.Instance.ShowRanking ();
	}

	public void ClickRegOn(){
		ADGUnitySDK.hideADG ();
		ADGUnitySDK2.hideADG ();
		ADGUnitySDK3.hideADG ();
		reg.SetActive (true);
	}

	public void ClickRegOff(){
		reg.SetActive (false);
	}

	public void ClickRegOk(){
		reg.SetActive (false);
		regBtn.SetActive (false);
		PlayerPrefs.SetInt ("isReg" , 1);
		PlayerPrefs.Save ();

	}

}
