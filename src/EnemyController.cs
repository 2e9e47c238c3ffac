/*
 * Runs an enemy runner on a CharacterController: each Update accelerates it forward up to speedZ,
 * pulls it down, tilts the body from the last two ground heights touched and handles landing.
 * Start finds the player, stage generator, broadcast, camera, sound and game controllers by tag
 * and tells the broadcast and camera an enemy appeared. Jumps come from the d key, from ClickJump
 * setting a flag read on the next Update, or from touching a Hole. Hitting a Wall or entering
 * StageEnd marks it dead, notifies the stage generator and broadcast, and hands each later Update
 * to Death.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController : MonoBehaviour {
	CharacterController controller;

	public GameObject playerOb;
	public PlayerController playerCtl;
	public GameObject stage;
	public GameObject broad;
	public GameObject cameraOb;
	
	Animator animator;
	
	public float gravity = 0; //暫定
	public float speedZ = 0;
	public float speedJump = 0;
	public float accelerationZ = 0;
	public int countJump;
	public bool isJump;
	public float lastMoveY;
	public float lastFlatY; //追加

	public bool isDead; //死亡フラグ
	public int deadCnt;

	private Vector3 moveDirection = Vector3.zero;

	public List<float> flatYList = new List<float>();

	public bool isJumpWait; //復位動作中判定
	public float timerJump; //ジャンプから次のジャンプ時間測定
	public float timerWait = 0; //復位中判定時間

	private bool isClickJump;


	public GameObject gameCtlOb;
	public GameConroller gameCtl;

	public GameObject charBody;
	private float timeDelta;

	public StageGenerator sgGene;

	public BroadCastController broadcast;
	public CameraController cameraCtl;
	
	public GameObject soundOb;
	public SoundController soundCtl;

	//死亡判定取得
	public bool IsDead() {
		return isDead;
	}
	
	// Use this for initialization
	void Start () {
		controller = GetComponent<CharacterController>();
		animator = GetComponent<Animator> ();
		animator.SetTrigger ("run");

		playerOb = GameObject.FindGameObjectWithTag ("Player");
		playerCtl = playerOb.GetComponent<PlayerController> ();

		// Two seed heights give the tilt check something to compare before any Stage hit; each hit
		// appends a new Y and drops the oldest, so the list always holds two.
		flatYList.Add (0f);
		flatYList.Add (0f);

		isDead = false;
		// Death moves the body for at most 300 frames, then leaves it where it is.
		deadCnt = 300;
		animator.SetBool ("dead", false);

		timerWait = 0.54f;

		timeDelta = Time.deltaTime;

		stage = GameObject.FindGameObjectWithTag ("StageGene");
		sgGene = stage.GetComponent<StageGenerator> ();

		broad = GameObject.FindGameObjectWithTag ("Broadcast");
		broadcast = broad.GetComponent<BroadCastController> ();
		broadcast.getBroadcastEnemyAppear ();

		cameraOb = GameObject.FindGameObjectWithTag ("MainCamera");
		cameraCtl = cameraOb.GetComponent<CameraController> ();
		cameraCtl.isEnemyAppear = true;

		soundOb = GameObject.FindGameObjectWithTag ("SoundCtl");
		soundCtl = soundOb.GetComponent<SoundController> ();

		gameCtlOb = GameObject.FindGameObjectWithTag ("GameController");
		gameCtl = gameCtlOb.GetComponent<GameConroller> ();

		isClickJump = false;
	}

	//死の演出実施
	private void Death() {
		// Update returns before refreshing timeDelta once dead, so Death keeps using the last
		// timeEnemy value read while alive.
		if (deadCnt > 0) {
			deadCnt--;
			moveDirection.z = 0f;
			moveDirection.y -= gravity * timeDelta * 1.8f; // Add gravity
			
			Vector3 globalDirection = transform.TransformDirection(moveDirection);
			controller.Move(globalDirection * timeDelta);
		}
	}

	void Update () {
		timerJump += Time.deltaTime;

		// 死亡状態
		if (isDead) {
			Death();
			return;
		}
		// モーションタイムを取得
		timeDelta = gameCtl.timeEnemy;

		if (controller.isGrounded) {
			countJump = 0;
			// An older ground height above the newer one pitches the body 18 degrees, a lower one
			// gives -12, and equal heights level it.
			if(flatYList[0] > flatYList[1]){
				charBody.transform.rotation = Quaternion.Euler(new Vector3(18f,0f,0f));
			}else if(flatYList[0] < flatYList[1]){
				charBody.transform.rotation = Quaternion.Euler(new Vector3(-12f,0f,0f));
			}else{
				charBody.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,0f));
			}
			if(isJump){
				soundCtl.PlaySe("landing");
				animator.SetTrigger ("land");
				isJump = false;
				animator.SetBool ("jump", false);
			}
		}
		if (Input.GetKeyDown ("d") || isClickJump) {
			Jump ();
		}

		float curSpeed;
		curSpeed = moveDirection.z + accelerationZ * timeDelta;
		// Clamp holds speed between 0 and speedZ; with accelerationZ 5 and timeDelta 0.02 it gains
		// 0.1 a frame until the cap.
		moveDirection.z = Mathf.Clamp (curSpeed, 0, speedZ);
		// This pull is a fixed 0.8 per frame and does not scale with time, unlike the gravity used
		// in Death.
		moveDirection.y -= 0.8f;
		lastMoveY = moveDirection.y;
		
		Vector3 globalDirection = transform.TransformDirection(moveDirection);
		controller.Move(globalDirection * timeDelta);
		
		if (controller.isGrounded) {
			moveDirection.y = 0;
		}
		
		// 死亡していない場合はRun状態へ
		if (!isDead) {
			animator.SetBool ("run", moveDirection.z > 0f);
		}     
	}

	public void ClickJump() {
		isClickJump = true;
	}

	public void Jump() {
		isClickJump = false;

		if (IsDead()) {
			return;
		}
		
		isJumpWait = false;
		// A second jump needs to be airborne from a jump and within timerWait (0.54 s, set in
		// Start) of the last jump; otherwise countJump stays at 1 until grounded.
		if (isJump && !isDead && timerJump <= timerWait) {
			isJumpWait = true;
		}

		if (countJump < 2) {
			if (countJump == 0) {
				soundCtl.PlaySe("jump1");

				isJump = true;
				timerJump = 0;
				moveDirection.y = speedJump;
				charBody.transform.rotation = Quaternion.Euler(new Vector3(330f,0f,0f));
				animator.SetBool ("jump", true);
				countJump++;
			} else if (isJumpWait) {
				soundCtl.PlaySe("jump2");
				
				isJump = true;
				timerJump = 0;
				moveDirection.y = speedJump;
				charBody.transform.rotation = Quaternion.Euler(new Vector3(330f,0f,0f));
				animator.SetBool ("jump", true);
				countJump++;
			}
		}

	}

	public void JumpFree () {
		soundCtl.PlaySe("jump3");
		
		isJump = true;
		timerJump = 0;
		this.moveDirection.y = 10f;
		charBody.transform.rotation = Quaternion.Euler(new Vector3(330f,0f,0f));
		animator.SetBool ("jump", true);
	}
	
	private void OnControllerColliderHit (ControllerColliderHit hit) {
		if (IsDead()) {
			return;
		}

		//敵にあたった時
		if (hit.gameObject.tag == "Wall") {
			soundCtl.PlaySe("dead1");
			animator.Play ("death");
			// isDead is still false here because of the early return above, so the stage generator
			// is told once for this death.
			if(!isDead){
				sgGene.isEnemyDead (); //along move
			}
			isDead = true;
			animator.SetBool ("dead", true);
			Death ();
			broadcast.getBroadcastEnemyDead();
		}
		//ステージにあたったとき
		if (hit.gameObject.tag == "Stage") {
			flatYList.Add(hit.gameObject.transform.position.y);
			flatYList.RemoveAt(0);
		}
	}
	
	void OnTriggerEnter (Collider col) {
		if (col.gameObject.tag == "Hole") {
			ClickJump ();
		}

		//画面外行ったとき
		if (col.gameObject.tag == "StageEnd" && !isDead){
			soundCtl.PlaySe("dead");
			if(!isDead){
				sgGene.isEnemyDead (); //along move
			}
			animator.Play ("death");
			isDead = true;
			animator.SetBool ("dead", true);
			Death ();
			broadcast.getBroadcastEnemyDead();
		}
	}

	private int getRand () {
		return Random.Range (0, int.MaxValue);
	}
}
