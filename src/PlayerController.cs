/*
 * Runs the player character each frame through a CharacterController and ends the run on a fatal
 * hit. Update raises forward speed toward speedZ, subtracts a fixed step from vertical speed, and
 * moves along the object's rotated local axes. Jumps come from the space key or from the ClickJump
 * flag, which the next Update consumes. A horizontal mouse drag sets a 0–1 gauge that Update sends
 * to the game controller as speed up or down. Wall, Enemy or StageEnd contact sets isDead, and
 * RecordDistance stores the distance once. Later Updates then run Death and, after a short
 * countdown, ask ResultController for the result board.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
	private CharacterController controller;
	/// <summary>
	/// Velocity in local space: z is forward speed and y is vertical speed. It is turned into world
	/// space before each Move.
	/// </summary>
	private Vector3 moveDirection = Vector3.zero; //移動用

	private Animator animator;
	public GoogleAnalyticsV3 googleAnalytics;

	public BroadCastController broadcast;
	public CameraController cameraCtl;
	public GameObject cameraOb;
	public ResultController resultCtl;

	//ステージ
	public GameObject stage;
	public StageGenerator sgGene;

	//ゲームコントローラー
	public GameObject gameCtlOb;
	public GameConroller gameCtl;

	//キャラの首振り用
	public GameObject charBody;
	//ジャンプボタン
	public Image BtnJump;

	//数値は任意
	public float gravity;//重力
	public float speedZ;//最高前進スピード
	public float speedJump;//ジャンプ力
	public float accelerationZ; //前進加速度

	/// <summary>
	/// Jumps made since the character last touched ground. Update resets it when grounded, and a
	/// value above 2 can only come from the timed extra-jump window in Jump.
	/// </summary>
	public int countJump;

	public bool isJump;//ジャンプ中

	/// <summary>
	/// Vertical speed after this frame's gravity step, stored just before Move.
	/// </summary>
	public float lastMoveY;

	public float lastFlatY;

	//死亡フラグ
	public bool isDead;
	/// <summary>
	/// Death only moves the body while this is above zero, and each call lowers it by one, so the
	/// death fall is capped at 300 steps.
	/// </summary>
	public int deadCnt;

	public bool isJumpWait;
	public float timerJump;

	/// <summary>
	/// Two-slot window of the heights of the last two Stage objects hit: [0] is older and [1] is
	/// newer. Start seeds both slots so indexing works before any hit.
	/// </summary>
	public List<float> flatYList = new List<float>();
	public List<float> flatXList = new List<float>();

	//タッチ入力
	public float timerWait;
	public bool isClickJump;

	/// <summary>
	/// Lowered on each jump press while airborne and reset to 20 on ground; once it reaches 0,
	/// jumps in the timed window are refused.
	/// </summary>
	private int jumpConLimit;

	/// <summary>
	/// Countdown after death before the result board is requested.
	/// </summary>
	private float timerEnd;//プレイヤー死亡後のタイマー調整

	//等倍速の対応
	private float timeDelta;

	//初回だけ起動するのフラグ
	private bool isFirstOneTime;

	//ゲームオーバー時の距離登録
	private bool isRecord;

	//ドラック
	private float dragClickStart;
	private float dragClickEnd;
	private float dragClickMoving;
	/// <summary>
	/// "L", "R" or empty; Update only acts on the two letters.
	/// </summary>
	private string dragDirection;
	//SE
	public GameObject soundOb;
	public SoundController soundCtl;
	private Slider sliderRight;
	private Slider sliderLeft;

	public Image sliderBCenter;
	public Image sliderBLeft;
	public Image sliderBRight;

	/// <summary>
	/// Screen x of the gauge's centre and end markers, captured once so the knob can be placed
	/// between them.
	/// </summary>
	private float sliderPositionCenter;
	private float sliderPositionLeft;
	private float sliderPositionRight;

	private bool isSliderMove;
	/// <summary>
	/// Drag distance as a fraction from 0 to 1, with 1 reached at 210 pixels.
	/// </summary>
	private float gageRight;
	private float gageLeft;

	public GameObject gageBtnSet;

	private List<int> rankScore = new List<int>();

	//死亡判定
	public bool IsDead()
	{
		return isDead;
	}

	// Use this for initialization
	void Start()
	{
		controller = GetComponent<CharacterController>();
		animator = GetComponent<Animator>();

		animator.SetTrigger("run");

		//足場のy値入れ子
		flatYList.Add(0f);
		flatYList.Add(0f);
		//x値
		flatXList.Add(0f);
		flatXList.Add(0f);

		isDead = false;
		deadCnt = 300;
		animator.SetBool("dead", false);
		timerWait = 0.21f;
		timerEnd = 0.11f;
		isClickJump = false;
		isRecord = false;

		//ドラック用
		dragClickStart = 0.0f;
		dragClickEnd = 0.0f;
		dragDirection = string.Empty;

		BtnJump.color = new Color(1, 1, 1, 1);

		//CameraControllerスクリプトの取得
		cameraOb = GameObject.FindGameObjectWithTag("MainCamera");
		cameraCtl = cameraOb.GetComponent<CameraController>();

		//SE
		soundOb = GameObject.FindGameObjectWithTag("SoundCtl");
		soundCtl = soundOb.GetComponent<SoundController>();

		//ステージの中の関数を参照する用の変数
		//ステージを取得
		stage = GameObject.FindGameObjectWithTag("StageGene");
		//取得したオブジェクトにアタッチされているget
		sgGene = stage.GetComponent<StageGenerator>();
		print(sgGene);

		//GameController
		gameCtlOb = GameObject.FindGameObjectWithTag("GameController");
		gameCtl = gameCtlOb.GetComponent<GameConroller>();

		// Per-run flags read later by the result screen; ResultController polls Score1Txt for a
		// value above zero, so it must start at 0.
		PlayerPrefs.SetInt("IsHighScore", 0);
		PlayerPrefs.SetInt("EndType", 0);
		PlayerPrefs.SetInt("Score1Txt", 0);

		isFirstOneTime = true;

		//等倍速の対応
		timeDelta = Time.deltaTime;

		sliderRight = GameObject.Find("SliderRight").GetComponent<Slider>();
		sliderLeft = GameObject.Find("SliderLeft").GetComponent<Slider>();
		sliderRight.value = 0f;
		sliderLeft.value = 0f;
		gageBtnSet.SetActive(true);

		jumpConLimit = 20;

		//座標位置のゲージのポジション
		sliderPositionCenter = sliderBCenter.transform.position.x;//中央
		sliderPositionLeft = sliderBLeft.transform.position.x;//左
		sliderPositionRight = sliderBRight.transform.position.x;//右

		//座標位置のゲージたちは見えない
		sliderBLeft.color = new Color(1, 1, 1, 0);
		sliderBRight.color = new Color(1, 1, 1, 0);

		googleAnalytics.LogScreen("Game Screen");
	}

	//死亡時に実行
	void Death()
	{
		// Each call stops forward motion and adds a 1.8× gravity step downward. It runs once from
		// the fatal hit and then every Update while dead.
		if (deadCnt > 0)
		{
			deadCnt--;
			moveDirection.z = 0;//そのまま停止
			//ゆっくり落下
			moveDirection.y -= gravity * timeDelta * 1.8f;
			Vector3 globalDirection = transform.TransformDirection(moveDirection);
			//move
			controller.Move(globalDirection * timeDelta);
			gameCtl.scoreLabel.text = string.Empty;
		}
	}

	//毎フレーム呼ばれる
	void Update()
	{
		//SE
		if (isFirstOneTime)
		{
			isFirstOneTime = false;
			soundCtl.PlayBgm("bgm2");
		}

		//等倍速の対応
		timeDelta = gameCtl.timePlayer;

		//ジャンプタイマー
		timerJump += timeDelta;

		// While dead, only the death fall and countdown run. Once timerEnd drops below zero,
		// ShowAd is called every frame, and its own once-only flag keeps the board from being set
		// up again.
		if (isDead)
		{
			Death();
			timerEnd -= timeDelta;
			if (timerEnd < 0f)
			{
				resultCtl.ShowAd();//リザルトと広告を表示する
				return;
			}

			return;
		}

		//スライダーで操作
		if (isSliderMove)
		{
			if (dragDirection == "L")//左
			{
				gameCtl.SpeedDownStart("PLAYER", gageLeft);
			}
			else if (dragDirection == "R")//右
			{
				gameCtl.SpeedUpStart("PLAYER", gageRight);
			}
		}

		if (controller.isGrounded)
		{ //地上にいるなら

			//ジャンプ回数初期化
			countJump = 0;
			jumpConLimit = 20;

			//キャラのY値が段差の差があったら
			if (flatYList[0] > flatYList[1])
			{
				charBody.transform.rotation = Quaternion.Euler(new Vector3(18f, 0f, 0f));
			}
			else if (flatYList[0] < flatYList[1])
			{
				charBody.transform.rotation = Quaternion.Euler(new Vector3(-12f, 0f, 0f));
			}
			else
			{
				charBody.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0f));
			}

			//着地
			if (isJump)
			{
				soundCtl.PlaySe("landing");
				animator.SetTrigger("land");
				isJump = false;
				animator.SetBool("jump", false);
			}
		}

		//キーボード入力、またはタッチ入力の時
		if (Input.GetKeyDown("space") || isClickJump)
		{
			Jump();
		}

		if (!isDead)
		{
			// Example: accelerationZ 10 and timeDelta 0.02 add 0.2 per frame until the clamp holds
			// speed at speedZ.
			float acceleratedZ = moveDirection.z + (accelerationZ * timeDelta);
			moveDirection.z = Mathf.Clamp(acceleratedZ, 0, speedZ);
		}

		// A fixed 0.8 per frame, not scaled by the time step; the gravity field is only used in
		// Death.
		moveDirection.y -= 0.8f;

		lastMoveY = moveDirection.y;
		// Move the controller
		//回転してるオブジェクトに対して、Z軸に進んでいるベクトルが相対的に修正された値(斜めなのかな？)
		Vector3 globalDirection = transform.TransformDirection(moveDirection);
		controller.Move(globalDirection * timeDelta);

		// Vertical speed is zeroed after a grounded move so the downward steps do not build up
		// while running on a platform.
		if (controller.isGrounded)
		{
			moveDirection.y = 0f;
		}

		if (!isDead)
		{
			animator.SetBool("run", moveDirection.z > 0f);
		}
	}

	public void ClickJump()
	{
		isClickJump = true;
	}

	public void OnMouseDown()
	{
		print("M_DOWN " + Input.mousePosition.x);
		dragClickStart = Input.mousePosition.x;
	}

	public void OnMouseDrag()
	{
		// A drag of 210 pixels or more fills the gauge, and 10 pixels or less does not start
		// slider control. Example: start 500 and current 395 give 105/210 = 0.5, so the knob sits
		// halfway to the left marker and control starts. Once set, isSliderMove stays true until
		// mouse up.
		dragClickMoving = Input.mousePosition.x;
		dragClickEnd = 0f;

		if (dragClickStart > dragClickMoving)//L
		{
			dragDirection = "L";
			if (dragClickStart - dragClickMoving > 210f)
			{
				gageLeft = 1f;
				sliderBCenter.transform.position =
					new Vector3(sliderPositionLeft, sliderBCenter.transform.position.y, sliderBCenter.transform.position.z);
				isSliderMove = true;
			}
			else
			{
				gageLeft = (dragClickStart - dragClickMoving) / 210f;
				sliderBCenter.transform.position =
					new Vector3(sliderPositionCenter - ((sliderPositionCenter - sliderPositionLeft) * gageLeft),
								sliderBCenter.transform.position.y, sliderBCenter.transform.position.z);
				if (dragClickStart - dragClickMoving > 10f)
				{
					isSliderMove = true;
				}
			}
		}
		else//R
		{
			dragDirection = "R";
			if (dragClickMoving - dragClickStart > 210f)
			{
				gageRight = 1f;
				sliderBCenter.transform.position =
					new Vector3(sliderPositionRight, sliderBCenter.transform.position.y, sliderBCenter.transform.position.z);
				isSliderMove = true;
			}
			else
			{
				gageRight = (dragClickMoving - dragClickStart) / 210f;
				sliderBCenter.transform.position =
					new Vector3(sliderPositionCenter + ((sliderPositionRight - sliderPositionCenter) * gageRight),
								sliderBCenter.transform.position.y, sliderBCenter.transform.position.z);
				if (dragClickMoving - dragClickStart > 10f)
				{
					isSliderMove = true;
				}
			}
		}
		// Both slider widgets are forced back to 0 on every drag event; only the knob image shows
		// the gauge.
		sliderRight.value = 0f;
		sliderLeft.value = 0f;
	}

	public void OnMouseUp()
	{
		print("M_UP " + Input.mousePosition.x);
		// On release, the direction and slider control are cleared and the knob returns to the
		// centre.
		dragClickEnd = Input.mousePosition.x;
		print("M_END " + (dragClickStart - dragClickEnd));
		dragDirection = string.Empty;
		isSliderMove = false;
		sliderBCenter.transform.position =
			new Vector3(sliderPositionCenter, sliderBCenter.transform.position.y, sliderBCenter.transform.position.z);
	}

	//ジャンプ用。publicなのはEventTriggerから参照できるように
	public void Jump()
	{
		// The flag is cleared before the death check, so a press made after death is thrown away.
		isClickJump = false;
		if (IsDead()) return;

		isJumpWait = false;

		//ダブルジャンプタイマー有効中（最初ジャンプをして、タイマーきるまでの間）なら
		if (isJump && !isDead)
		{
			jumpConLimit--;
			if ((timerJump > 0.136f) && (timerJump <= timerWait) && (jumpConLimit > 0))
			{
				//ダブルジャンプ
				isJumpWait = true;
			}
		}

		//２回ジャンプできるときにスペースキーが押されたら、Jumpする
		if (countJump < 2)
		{
			if (countJump == 0)
			{
				soundCtl.PlaySe("jump1");//SE
			}
			else
			{
				soundCtl.PlaySe("jump2");//SE
			}

			isJump = true;
			timerJump = 0f;
			moveDirection.y = speedJump;
			charBody.transform.rotation = Quaternion.Euler(new Vector3(330f, 0f, 0f));
			animator.SetBool("jump", true);
			countJump++;
		}
		//ダブルジャンプ有効時間内にもう一度ジャンプした時
		else if (isJumpWait)
		{
			soundCtl.PlaySe("jump3");//SE
			isJump = true;
			timerJump = 0f;
			moveDirection.y = speedJump;
			charBody.transform.rotation = Quaternion.Euler(new Vector3(330f, 0f, 0f));
			animator.SetBool("jump", true);
			countJump++;
		}

		// A count above 2 means a timed extra jump happened, and the count is passed to the
		// broadcast.
		if (countJump > 2)
		{
			//放送のメソッド
			broadcast.getBroadcastJump(countJump);
		}
	}

	//こっちはジャンプ回数制限がない
	public void JumpFree()
	{
		isClickJump = false;
		//SE
		soundCtl.PlaySe("jump3");

		isJump = true;
		timerJump = 0f;
		moveDirection.y = 10f;
		charBody.transform.rotation = Quaternion.Euler(new Vector3(330f, 0f, 0f));
		animator.SetBool("jump", true);
	}

	private void DisappearBtn()
	{
		BtnJump.color = new Color(1f, 1f, 1f, 0f);
		gageBtnSet.SetActive(false);
	}

	//衝突時
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Returns early so contacts after death do not replay the death sequence.
		if (IsDead()) return;

		//壁山に衝突したとき
		if (hit.gameObject.tag == "Wall")
		{
			print("WALL");
			//SE
			soundCtl.PlaySe("dead2");
			animator.Play("death");
			isDead = true;
			animator.SetBool("dead", true);
			Death();
			//ジャンプボタン、加速ボタン消す
			DisappearBtn();
			cameraCtl.isPlayerDead = true;
			// Sets the end reason for the result screen: 3 if the stage generator's enemyAppear is
			// set, otherwise 1 for a wall. StageEnd uses 2, and an Enemy hit leaves the value
			// untouched.
			if (sgGene.enemyAppear)
			{
				PlayerPrefs.SetInt("EndType", 3);
			}
			else
			{
				PlayerPrefs.SetInt("EndType", 1);
			}
			//ゲームプレイ距離登録
			RecordDistance();
		}
		//敵に衝突したとき
		if (hit.gameObject.tag == "Enemy")
		{
			animator.Play("death");
			isDead = true;
			animator.SetBool("dead", true);
			Death();
			//ジャンプボタン、加速ボタン消す
			DisappearBtn();
			cameraCtl.isPlayerDead = true;
			//ゲームプレイ距離登録
			RecordDistance();
		}
		//Stageの時はｙ値を配列に入れる
		if (hit.gameObject.tag == "Stage")
		{
			// Adding the newest platform and removing the oldest keeps the window at exactly two
			// entries.
			flatYList.Add(hit.gameObject.transform.position.y);
			flatYList.RemoveAt(0);

			flatXList.Add(hit.gameObject.transform.position.x);
			flatXList.RemoveAt(0);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		//突き当たったら
		if (col.gameObject.tag == "StageEnd")
		{
			// Sets the death state without the death animation, Death call or button hiding;
			// Update's dead branch carries on from here.
			isDead = true;
			cameraCtl.isPlayerDead = true;
			if (sgGene.enemyAppear)
			{
				PlayerPrefs.SetInt("EndType", 3);
			}
			else
			{
				PlayerPrefs.SetInt("EndType", 2);
			}
			//ゲームプレイ距離登録
			RecordDistance();
		}
	}

	//死亡時のみ１回実行
	//毎回実行されないようにする
	private void RecordDistance()
	{
		// Wall, Enemy and StageEnd all call this, and the flag keeps the save and ranking sends to
		// one run.
		if (isRecord) return;
		gameCtl.gameOver = true;
		isRecord = true;
		print("GAME OVER");

		//ランキング用距離
		int rankDistance = gameCtl.distance;

		//プレイヤー記録
		if (PlayerPrefs.GetInt("Distance") < rankDistance)
		{
			//登録
			PlayerPrefs.SetInt("Distance", rankDistance);
			PlayerPrefs.SetInt("IsHighScore", 1);
		}

		//現在の距離を記録
		PlayerPrefs.SetInt("PresentDistance", rankDistance);

		//累計距離
		int totalDistance = PlayerPrefs.GetInt("TotalDistance");
		// Every run's distance is added to the stored running total, and that total is sent as
		// Score2.
		totalDistance = totalDistance + rankDistance;
		PlayerPrefs.SetInt("TotalDistance", totalDistance);//値を保存

		//ランキング登録
		RankingManager.Instance.SendRanking(
			RankingManager.RankingType.Score1,
			rankDistance
		);

		//ランキング登録
		RankingManager.Instance.SendRanking(
			RankingManager.RankingType.Score2,
			totalDistance
		);

		//データの確定保存
		PlayerPrefs.Save();

		//googleAnalyticsの送信
		googleAnalytics.LogScreen("Distance_" + Mathf.Ceil(rankDistance / 100f) * 100f);
	}

}
