using UnityEngine;

/// <summary>
/// Relays hole contacts from a separate collider to the rival.
/// </summary>
public class EnemyTriggerCon : MonoBehaviour {
	
	public EnemyController enemyCtl;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void OnControllerColliderHit (ControllerColliderHit hit) {
		//穴に入った時
		if (hit.gameObject.tag == "Hole") {
			enemyCtl.ClickJump();
		}
	}
	
	void OnTriggerEnter (Collider col) {		
		//穴に入った時
		if (col.gameObject.tag == "Hole") {
			// The trigger path jumps at once, while a collision hit only queues a jump.
			enemyCtl.Jump();
		}
	}
}
