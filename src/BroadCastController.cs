using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Drives the scrolling ticker: event methods fill broadcastList with lines, Update shows one line
/// each time timerBroadCast passes timerWait, and UpdateScroll moves all four ticker labels left
/// every frame.
/// </summary>
public class BroadCastController : MonoBehaviour {

	public PlayerController player;

	// Set the default intervalForCharacterDisplay to 50 milliseconds
	[SerializeField, Range(0.001f, 0.3f)]
	private float intervalForCharacterDisplay = 0.05f;    // The interval to Display a new characters


	[SerializeField]
	private Text broadcastLabel;	// The UI Text Element (notice that it is private)

	public Text[] broadTxt; //広告テキスト格納配列

	/// <summary>
	/// Counts lines shown; broadNum % 4 picks which of the four broadTxt labels gets the next line,
	/// so broadTxt must hold at least four elements.
	/// </summary>
	private int broadNum; //広告番号
	private bool isbroadEnd0; //広告0 for check
	private bool isbroadEnd1; //広告1 for check
	private bool isbroadEnd2; //広告2 for check
	private int nextBroadTxt; //次に表示する広告
	private int scrollSpeed; //スクロール速度
	public float timerBroadCast; //広告用タイマー
	public float timerWait; //広告用タイマー
	/// <summary>
	/// Event lines for enemy appear, enemy dead and jump are ignored until more than four lines
	/// have been shown.
	/// </summary>
	public int broadcastCnt;

	public bool isFinalMessage;

	private bool isBroadcastEnd;
	public Image standardImg; //the standard

	public List<string> broadcastList = new List<string>();

	private string currentText = string.Empty;  // The Displaying Text on UI
	private float timeElapsed = 1.0f;       // The elapsed time since the last character display
	private int currentLine = 0; // The line currently on display

	private float timeUntilDisplay = 0.0f;    // The time need to pass before we display the next line
	private int lastUpdateCharacter = -1;   // The last character that is updated

	void Start () {

		// Set the wait timer
		timerWait = 3.0f;

		isFinalMessage = false;

		ScriptsManager.Init (true);

		// The first event fills the list before any Update runs, so the opening lines appear once
		// timerWait (3s) has passed.
		ScriptsManager.OnEvent ("on_start", broadcastList);

		// Set the interval to 40 milliseconds (This means it can display 25 Chars per sec!)
		intervalForCharacterDisplay = 0.04f;

		currentLine = 0;
		currentText = string.Empty;
		timeUntilDisplay = 0.0f;
		timeElapsed = 1.0f;
		lastUpdateCharacter = -1;

		broadNum = 0; //広告番号
		isbroadEnd0 = true; //広告0 for check
		isbroadEnd1 = true; //広告1 for check
		isbroadEnd2 = true; //広告2 for check
		nextBroadTxt = 0; //次に表示する広告

		SetScrollFrame();

	}

	public void getBroadcastEnemyAppear() {
		if (broadcastCnt <= 4) {
			return;
		}

		// The list is cleared so the event's lines replace any queued lines instead of queuing
		// behind them.
		resetBroadcast ();

		timerWait = 2f;
		// Starting the timer at 0.6 instead of 0 makes the first event line appear 1.4s later
		// instead of 2s.
		timerBroadCast = 0.6f;

		resetBroadcast();
		ScriptsManager.OnEvent("on_enemy_appear", broadcastList);

	}

	public void getBroadcastEnemyDead() {
		if (broadcastCnt <= 4) {
			return;
		}
		if (player.IsDead ()) {
			return;
		}

		resetBroadcast ();

		timerWait = 2f;
		timerBroadCast = 0.6f;

		resetBroadcast();
		ScriptsManager.OnEvent("on_enemy_dead", broadcastList);

	}

	//ランとタイミングでのBroadcast変更
	private void getBroadcastRand() {
		resetBroadcast();
		ScriptsManager.OnEvent("on_run", broadcastList);
	}

	//ゲームオーバー時にBroadcast変更
	private void getBroadcastDead() {
		resetBroadcast();
		ScriptsManager.OnEvent("on_dead", broadcastList);
	}

	/// <summary>
	/// Queues the whole interview in order; isFinalMessage then stops random "on_run" filler once
	/// the queue empties.
	/// </summary>
	public void SetInterview() {
		resetBroadcast ();
		timerWait = 1.6f;
		timerBroadCast = 0.6f;
		ScriptsManager.OnEvent ("on_interview1", broadcastList);
		// EndType 1 and 2 pass their own condition value; any other stored value, including a
		// missing key (0), uses condition 3.
		int type = PlayerPrefs.GetInt("EndType");
		if(type == 1)
		{
			ScriptsManager.OnEventWithCond ("on_interview2_endtype1", broadcastList,1);
			ScriptsManager.OnEvent ("on_interview3", broadcastList);
			ScriptsManager.OnEventWithCond ("on_interview4_endtype2", broadcastList,1);
		}
		else if(type == 2)
		{
			ScriptsManager.OnEventWithCond ("on_interview2_endtype1", broadcastList,2);
			ScriptsManager.OnEvent ("on_interview3", broadcastList);
			ScriptsManager.OnEventWithCond ("on_interview4_endtype2", broadcastList,2);
		}
		else
		{
			ScriptsManager.OnEventWithCond ("on_interview2_endtype1", broadcastList,3);
			ScriptsManager.OnEvent ("on_interview3", broadcastList);
			ScriptsManager.OnEventWithCond ("on_interview4_endtype2", broadcastList,3);
		}
		ScriptsManager.OnEvent ("on_interview5", broadcastList);
		isFinalMessage = true;
	}

	public void getBroadcastJump(int jumpCnt) {
		if (broadcastCnt <= 4) {
			return;
		}

		timerWait = 2.2f;
		timerBroadCast = 1.2f;
		resetBroadcast();
		// jumpCnt is passed as the condition, so different jump counts can pick different lines.
		ScriptsManager.OnEventWithCond("on_jump", broadcastList, jumpCnt);
	}

	private void resetBroadcast() {
		broadcastList.Clear ();
	}

	void Update () {
		timerBroadCast += Time.deltaTime;

		// プレーヤー出現時および男の子捕獲時の広告判定
		if (timerBroadCast > timerWait && broadcastList.Count > 0) {
			showBroadcast ();
		}

		// イベント無しでの広告判定
		if (timerBroadCast > timerWait + 5f && broadcastList.Count == 0 && !isFinalMessage) {
			timerWait = 3f;
			getBroadcastRand ();

			showBroadcast();
		}

		// キャラクター表示の為の処理
		UpdateScroll();
	}

	private void showBroadcast() {
		broadcastCnt++;
		broadNum++;
		nextBroadTxt = broadNum % 4;
		// Only index 0 is read; the caller must ensure the list is not empty.
		broadTxt [nextBroadTxt].text = broadcastList [0];
		// 表示位置を画面右に設定
		broadTxt [nextBroadTxt].transform.position = new Vector3 (standardImg.transform.position.x + 200f, broadTxt [nextBroadTxt].transform.position.y, broadTxt [nextBroadTxt].transform.position.z);
		if (nextBroadTxt == 0) {
			isbroadEnd0 = false;
		}else if(nextBroadTxt == 1){
			isbroadEnd1 = false;
		}else{
			isbroadEnd2 = false;
		}
		//先頭の文字列を削除
		broadcastList.RemoveAt (0);
		// Resetting the timer spaces successive lines by timerWait.
		timerBroadCast = 0f;
	}

	private void UpdateScroll () {
		float posX;
		for (int i = 0;i < 4; i++) {
			//現在の座標
			posX = broadTxt [i].transform.position.x - scrollSpeed;
			//左端から消える
			if(posX < -2000f){
				continue;
			}
			//スクロール
			broadTxt [i].transform.position = new Vector3 (posX, broadTxt [i].transform.position.y, broadTxt [i].transform.position.z);
		}
	}

	private void SetScrollFrame() {
		scrollSpeed = 20;
	}


}
