/*
 * Settings panel that loads the stored names into three input fields and shows the two sound
 * switches as sliders. On confirm it validates and saves the names, then reloads ScriptsManager so
 * that rendered text uses them. Sound changes go straight to the SoundController found by the
 * "SoundCtl" tag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text;
using LitJson;

public class SettingController : MonoBehaviour {

	public GameObject settingPanel;

	public InputField playerName;
	public InputField enemyName;
	public InputField broadName;

	public Text playerTxt;
	public Text enemyTxt;
	public Text broadTxt;
	public Text explainTxt;

	public Slider soundSld;
	public Slider soundSldSE;

	public GameObject soundOb;
	public SoundController soundCtl;

	/// <summary>
	/// Guards the lookup and slider setup so they run only on the first Update.
	/// </summary>
	private bool isOneTimeProcess;
	// Use this for initialization
	void Start () {

		isOneTimeProcess = false;

		// Same fallbacks as ScriptsManager.InternalInit, so the fields show the names the scripts
		// will use.
		if(PlayerPrefs.GetString("playerName") != string.Empty) {
            playerName.text = PlayerPrefs.GetString("playerName");
        } else {
            playerName.text = "鈴木";
        }

		if(PlayerPrefs.GetString("enemyName") != string.Empty) {
            enemyName.text = PlayerPrefs.GetString("enemyName");
        } else {
            enemyName.text = "佐藤";
        }

		if(PlayerPrefs.GetString("broadName") != string.Empty) {
            broadName.text = PlayerPrefs.GetString("broadName");
        } else {
            broadName.text = "田中";
        }

		explainTxt.text = string.Empty;

		ADGUnitySDK.hideADG();

	}

	void Update() {
		if(!isOneTimeProcess) {
			isOneTimeProcess = true;
			soundOb = GameObject.FindGameObjectWithTag("SoundCtl");
			soundCtl = soundOb.GetComponent<SoundController>();

			if(PlayerPrefs.GetInt("isSoundOff") == 1) {
				soundSld.value = 0;
			} else {
				soundSld.value = 1;
			}
			if(PlayerPrefs.GetInt("isSoundOffSE") == 1) {
				soundSldSE.value = 0;
			} else {
				soundSldSE.value = 1;
			}

		}
	}

	public void OnClickSound() {


		// The slider works as an on/off switch: any value above 0 snaps to 1 and turns music on,
		// and 0 turns it off.
		if(soundSld.value > 0) {
			soundSld.value = 1;
			soundCtl.SetSoundOn();
		} else {
			soundSld.value = 0;
			soundCtl.SetSoundOff();
		}
	}

	public void OnClickSoundSE() {
		if(soundSldSE.value > 0) {
			soundSldSE.value = 1;
			soundCtl.SetSoundOnSE();
		} else {
			soundSldSE.value = 0;
			soundCtl.SetSoundOffSE();
		}

	}

	/// <summary>
	/// Fields are checked and stored one at a time. If a later field is too long, the method
	/// returns after the earlier names were set in PlayerPrefs but before Save and ForceInit run.
	/// An empty field keeps the stored name, and only the player name is also passed to
	/// RankingManager.
	/// </summary>
	public void OnClickButton() {

		//もし、名前の入力欄が入力されたら、
		if(playerName.text.Length > 10) {
            explainTxt.text = "10文字以下に入力してください。";
            playerTxt.color = new Color(255, 0, 0);
            return;
        }
        if(playerName.text != string.Empty) {
            PlayerPrefs.SetString("playerName", playerName.text);
			SingletonMonoBehaviour<RankingManager>.Instance.ChangeName(playerName.text);
        }

		if(enemyName.text.Length > 10) {
            explainTxt.text = "10文字以下に入力してください。";
            enemyTxt.color = new Color(255, 0, 0);
            return;
        }
        if(enemyName.text != string.Empty) {
            PlayerPrefs.SetString("enemyName", enemyName.text);
        }

		if(broadName.text.Length > 5) {
            explainTxt.text = "5文字以下に入力してください。";
            broadTxt.color = new Color(255, 0, 0);
            return;
        }
        if(broadName.text != string.Empty) {
            PlayerPrefs.SetString("broadName", broadName.text);
        }

		// Save persists every preference set above, including the names. ForceInit is required
		// because Init does nothing after its first success.
		PlayerPrefs.SetInt("isSoundOff", PlayerPrefs.GetInt("isSoundOff"));
		PlayerPrefs.SetInt("isSoundOffSE", PlayerPrefs.GetInt("isSoundOffSE"));
		PlayerPrefs.Save();
		ScriptsManager.ForceInit();

		settingPanel.SetActive(false);
		ADGUnitySDK.showADG();
	}
}
