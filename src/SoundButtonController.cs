using UnityEngine;
using UnityEngine.UI;

public class SoundButtonController : MonoBehaviour {
	private UnityEngine.UI.Image buttonImage_;
	int isImageOn;

	public Image onImage;
	public Image offImage;

	// Use this for initialization
	void Start () {
		buttonImage_ = GetComponent<UnityEngine.UI.Image>();

		isImageOn = PlayerPrefs.GetInt("isSoundOff");
		if(isImageOn == 1) {
			buttonImage_.sprite = offImage.sprite;
		} else {
			buttonImage_.sprite = onImage.sprite;
		}

	}

	// Update is called once per frame
	void Update () {

	}

	public void OnClickBtn() {
		buttonImage_ = GetComponent<UnityEngine.UI.Image>();

		// Only reads the saved flag. The toggle must run before this handler, or the old image is
		// shown.
		if(PlayerPrefs.GetInt("isSoundOff") == 1) {
			buttonImage_.sprite = offImage.sprite;
		} else {
			buttonImage_.sprite = onImage.sprite;
		}
	}
}
