/*
 * Advances a counter by 0.2 each frame and wraps it to zero at 360, and it forces preInstantiate
 * to 1 on start.
 */
using UnityEngine;

public class SubCareraCloudController : MonoBehaviour {
	public PlayerController player;
	public GameObject clould;
	public GameObject sun;
	private Vector3 moveDirection = Vector3.zero;
	private float sunRotationCnt;

	public int preInstantiate;

	void Start () {
		sunRotationCnt = 0.0f;
		preInstantiate = 1;
	}
		


	void Update(){
		sunRotationCnt = sunRotationCnt + 0.2f;
		if (sunRotationCnt >= 360f) {
			sunRotationCnt = 0f;
		}
	}
}
