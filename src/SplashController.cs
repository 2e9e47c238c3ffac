/*
 * Splash screen that fades an image in, plays a sound once the image is fully visible, fades it
 * out and then loads the Title scene. It also stores FirstPlay as 1 in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour {

	public AudioClip splashClip;
	private AudioSource splashSound;

	private Image splashImage;
	private float imgAlpha;
	private bool sePlay;
	private bool fadeOuting;
	private float fadeInTime = 0.5f;

	void Start () {
		this.sePlay = false;
		this.fadeOuting = false;
		splashImage = GetComponent<Image>();
		splashImage.color = new Vector4(1, 1, 1, 0);

		splashSound = this.gameObject.AddComponent<AudioSource>();
		splashSound.clip = splashClip;
		splashSound.loop = false;
        PlayerPrefs.SetInt("FirstPlay", 1);
		PlayerPrefs.Save();

	}

	// Update is called once per frame
	void Update () {

		fadeInTime -= Time.deltaTime;
		if(fadeOuting) {
			FadeOutImg();
			return;
		}
		// Fade-out starts once the clip has played more than 1.5 seconds, or has ended (a shorter
		// clip, or none).
		if(this.splashSound.time > 1.5f || (sePlay && !this.splashSound.isPlaying)) {
			fadeOuting = true;
			return;
		} 

		// Alpha rises by 0.02 per frame, so full opacity takes about 50 frames whatever the frame
		// rate.
		this.imgAlpha += 0.02f;
		if(this.imgAlpha > 1) {

			//t音だけなる
			this.imgAlpha = 1;
			if(!sePlay) {

				sePlay = true;
				this.splashSound.Play();

				// With music off, the clip still plays at volume 0, so its play time still
				// triggers the fade-out.
				if(PlayerPrefs.GetInt("isSoundOff") == 1) {
					this.splashSound.volume = 0;
				}
			}
			

		}
		this.splashImage.color = new Vector4(1, 1, 1, this.imgAlpha);


	}

	void FadeOutImg() {

		// At 0.04 per frame the fade-out takes about 25 frames before Title is loaded.
		this.imgAlpha -= 0.04f;
		if(this.imgAlpha < 0) {
			OnStartButtonClicked();
		}
		this.splashImage.color = new Vector4(1, 1, 1, this.imgAlpha);
	}


	public void OnStartButtonClicked() {
		ADGUnitySDK.initInterADG();
		ADGUnitySDK.initADG();
		ADGUnitySDK2.initADG();
		ADGUnitySDK3.initADG();
		SceneManager.LoadScene("Title");
	}
}
