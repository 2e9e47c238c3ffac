/*
 * Makes the camera trail its target on x and z while holding its starting height.
 */
using UnityEngine;

public class TitleCameraController : MonoBehaviour {
    private Vector3 diff;
    private Vector3 diffIgnoreY;
    private float firstY;

	public GameObject target;
    public float followSpeed;

    // Use this for initialization
    void Start() {
        diff = target.transform.position - transform.position;
        firstY = transform.position.y;
    }

    // Update is called once per frame
    void LateUpdate() {

        // The goal keeps the initial offset, and lerping by deltaTime times followSpeed closes
        // that fraction of the gap each frame.
        diffIgnoreY.x = target.transform.position.x - diff.x;
        diffIgnoreY.y = firstY;
        diffIgnoreY.z = target.transform.position.z - diff.z;
        transform.position = Vector3.Lerp(transform.position, diffIgnoreY, Time.deltaTime * followSpeed);
    }
}
