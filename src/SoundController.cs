/*
 * Plays background music and sound effects through one AudioSource per clip, all added to this
 * object in Start, so the Play methods need Start to have run first. Two fields mirror the
 * isSoundOff and isSoundOffSE preferences. The Set methods update a field and its preference
 * together and save, while the Play methods check only the fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundController : MonoBehaviour {

	public AudioClip bgmClip;
	private AudioSource bgmSound;

	public AudioClip bgmClip2;
	private AudioSource bgmSound2;
	///////////////////////////////
	public AudioClip jump1Clip;
	private AudioSource jump1Sound;

	public AudioClip jump2Clip;
	private AudioSource jump2Sound;

	public AudioClip jump3Clip;
	private AudioSource jump3Sound;
	///////////////////////////////
	public AudioClip deadClip1;
	private AudioSource deadSound1;

	public AudioClip deadClip2;
	private AudioSource deadSound2;
	///////////////////////////////
	public AudioClip landingClip;
	private AudioSource landingSound;
	public AudioClip startClip;
	private AudioSource startSound;


	//Option表示に使用
	public int isSoundOff;
	public int isSoundOffSE;
	// Use this for initialization
	void Start () {

		isSoundOff = PlayerPrefs.GetInt("isSoundOff");
		isSoundOffSE = PlayerPrefs.GetInt("isSoundOffSE");

		//BGMSoundの初期設定
		bgmSound = this.gameObject.AddComponent<AudioSource>();
		// Both music sources loop. The effect sources play once, with jump and dead effects at
		// volume 0.6 and landing at 0.5.
		bgmSound.clip = bgmClip;
		bgmSound.loop = true;

		bgmSound2 = this.gameObject.AddComponent<AudioSource>();
		bgmSound2.clip = bgmClip2;
		bgmSound2.loop = true;

		//jump1SESoundの初期設定
		jump1Sound = this.gameObject.AddComponent<AudioSource>();
		jump1Sound.clip = jump1Clip;
		jump1Sound.loop = false;
		jump1Sound.volume = 0.6f;

		jump2Sound = this.gameObject.AddComponent<AudioSource>();
		jump2Sound.clip = jump2Clip;
		jump2Sound.loop = false;
		jump2Sound.volume = 0.6f;

		jump3Sound = this.gameObject.AddComponent<AudioSource>();
		jump3Sound.clip = jump3Clip;
		jump3Sound.loop = false;
		jump3Sound.volume = 0.6f;

		deadSound1 = this.gameObject.AddComponent<AudioSource>();
		deadSound1.clip = deadClip1;
		deadSound1.loop = false;
		deadSound1.volume = 0.6f;

		deadSound2 = this.gameObject.AddComponent<AudioSource>();
		deadSound2.clip = deadClip2;
		deadSound2.loop = false;
		deadSound2.volume = 0.6f;


		startSound = this.gameObject.AddComponent<AudioSource>();
		startSound.clip = startClip;
		startSound.loop = false;

		landingSound = this.gameObject.AddComponent<AudioSource>();
		landingSound.clip = landingClip;
		landingSound.loop = false;
		landingSound.volume = 0.5f;
	}

	private void StopBgm() {
		bgmSound.Stop();
		bgmSound2.Stop();
	}

	//Optionから設定最は設定
	public void SetSoundOnOff() {

		// Toggles from the stored preference rather than the field; turning music off stops both
		// tracks.
		if(PlayerPrefs.GetInt("isSoundOff") == 0) {
			PlayerPrefs.SetInt("isSoundOff", 1);
			isSoundOff = 1;
			StopBgm();
		} else {
			PlayerPrefs.SetInt("isSoundOff", 0);
			isSoundOff = 0;
			// Turning sound back on always restarts the first track, even if bgm2 was playing.
			PlayBgm("bgm");
		}
		PlayerPrefs.Save();
	}

	//ゲーム終了時に、SoundオンにするときはPlayBGM
	public void SetSoundOn() {
		PlayerPrefs.SetInt("isSoundOff", 0);
		isSoundOff = 0;
		PlayBgm("bgm");
		PlayerPrefs.Save();
	}

	public void SetSoundOff() {
		PlayerPrefs.SetInt("isSoundOff", 1);
		isSoundOff = 1;
		StopBgm();
		PlayerPrefs.Save();
	}

	
	/// <summary>
	/// The effect switches change only the flag: an effect that is already playing continues, and
	/// only later PlaySe calls are blocked.
	/// </summary>
	public void SetSoundOnSE() {
		
		PlayerPrefs.SetInt("isSoundOffSE", 0);
		isSoundOffSE = 0;
		PlayerPrefs.Save();
	}

	public void SetSoundOffSE() {
		
		PlayerPrefs.SetInt("isSoundOffSE", 1);
		isSoundOffSE = 1;
		PlayerPrefs.Save();
	}


	public void PlayBgm(string bgmName) {

		// Names other than "bgm" and "bgm2" are ignored. SetSoundOn clears the flag before calling
		// this, so its call is not blocked here.
		if(isSoundOff == 1) return;

		switch(bgmName) {
			case "bgm":
				bgmSound.Play();
				break;
			case "bgm2":
				bgmSound2.Play();
				break;
			default:
				break;
		}
	}

	public void PlaySe(string seName) {
		// Each effect has a single AudioSource, so playing the same name again restarts it;
		// unknown names do nothing.
		if(isSoundOffSE == 1) return;

		switch(seName) {
			case "jump1":
				jump1Sound.Play();
				break;
			case "jump2":
				jump2Sound.Play();
				break;
			case "jump3":
				jump3Sound.Play();
				break;
			case "dead1":
				deadSound1.Play();
				break;
			case "dead2":
				deadSound2.Play();
				break;
			case "landing":
				landingSound.Play();
				break;
			case "start":
				startSound.Play();
				break;
			default:
				break;
		}
	}
    
     
}
