/*
 * Shows the on or off sprite of the sound button according to the stored isSoundOff preference, at
 * start and on each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButtonController : MonoBehaviour {
	private Image buttonImage_;
	int isSoundOff;

	public Image onImage;
	public Image offImage;

	// Use this for initialization
	void Start () {
		buttonImage_ = GetComponent<Image>();

		isSoundOff = PlayerPrefs.GetInt("isSoundOff");
		if(isSoundOff == 1) {
			buttonImage_.sprite = offImage.sprite;
		} else {
			buttonImage_.sprite = onImage.sprite;
		}

	}

	// Update is called once per frame
	void Update () {

	}

	public void OnClickBtn() {
		buttonImage_ = GetComponent<Image>();

		// Reads the preference at click time, so the sprite shows the new state only after the
		// toggle has written it.
		if(PlayerPrefs.GetInt("isSoundOff") == 1) {
			buttonImage_.sprite = offImage.sprite;
		} else {
			buttonImage_.sprite = onImage.sprite;
		}
	}
}
