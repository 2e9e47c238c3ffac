/*
 * Keeps the camera trailing a target at a fixed X/Z offset and fixed height, and swaps two sun
 * objects every half second. Update runs the sun swap; LateUpdate eases the camera toward the
 * target, adds a temporary Z shift while cameraMvTime counts down, and stops moving the camera
 * once timerEnd runs out after isPlayerDead is set.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	Vector3 diff;
	Vector3 diffIgnoreY;
	
	public GameObject target; 
	public float followSpeed;
	private float firstY;

	public float timerEnd;
	public bool isPlayerDead;
	public bool isEnemyAppear;
	public bool isEnemyDead;

	public GameObject sun1;
	public GameObject sun2;
	private bool isSun1Show;

	public float cameraMvTime;
	public float cameraMvSpeed;
	public int cameraDirection;//0止まる, 1進む,　-1戻る
	private float cameraPostionPlus;

	private float sunTime = 0.5f;

	// Use this for initialization
	void Start () { 		
		// Offset taken once at start; only its X and Z are reused later, so the camera keeps this
		// horizontal spacing while Y stays at firstY.
		diff = target.transform.position - transform.position;
		firstY = transform.position.y;
		isPlayerDead = false;
		isEnemyAppear = false;
		isEnemyDead = false;
		timerEnd = 0.1f;
		isSun1Show = true;
		sun2.SetActive (false);
		cameraDirection = 0;
		cameraPostionPlus = 0f;
		cameraMvTime = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		sunTime -= Time.deltaTime;
		if (sunTime < 0f) {
			sunTime = 0.5f;
			if (isSun1Show) {
				isSun1Show = false;
				sun1.SetActive (false);
				sun2.SetActive (true);
			} else {
				isSun1Show = true;
				sun1.SetActive (true);
				sun2.SetActive (false);
			}
		}
	}

	void LateUpdate () {
		if (isPlayerDead) {
			timerEnd -= Time.deltaTime;
			if (timerEnd < 0f) {
				return;
			}
		}

		//男の子ゲット時、カメラの位置変えたい
		if (cameraMvTime > 0f) {
			cameraMvTime -= Time.deltaTime;
			if (cameraDirection == 1) {
				//行く
				cameraPostionPlus -= 0.01f * cameraMvSpeed;
				// The shift changes by 0.01 × cameraMvSpeed per frame, not per second; with speed
				// 10 it moves 0.1 a frame and reaches the -3.5 limit from zero in 35 frames.
				if (cameraPostionPlus < -3.5f) {
					cameraPostionPlus = -3.5f;
					print ("cameraPostionPlus : " + cameraPostionPlus);
				}
			} else if (cameraDirection == -1) {
				//帰る
				cameraPostionPlus += 0.01f * cameraMvSpeed;
				if (cameraPostionPlus > 3.1f) {
					cameraPostionPlus = 3.1f;
				}
			}
			// Ending a move resets only the direction; cameraPostionPlus keeps its value, so the
			// shifted view holds until a later move goes the other way.
			if (cameraMvTime < 0f) {
				cameraMvTime = 0f;
				cameraDirection = 0;
			}
		}//てとこまで


		diffIgnoreY.x = target.transform.position.x - diff.x;
		diffIgnoreY.y = firstY;
		diffIgnoreY.z = target.transform.position.z - diff.z + cameraPostionPlus;
		// Lerp closes deltaTime × followSpeed of the remaining gap each frame; at a factor of 1 or
		// more the camera snaps straight to the goal.
		transform.position = Vector3.Lerp(transform.position, diffIgnoreY, Time.deltaTime * followSpeed);
	}
}
