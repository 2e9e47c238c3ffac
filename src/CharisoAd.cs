/*
 * Shows a panel of store links that opens and closes from one button. Start hides the close button
 * and the last two link buttons, OnButtonClicked swaps the panel and its open/close buttons
 * together, and each OnClicked handler opens a fixed market address through Application.OpenURL.
 * The handlers take no arguments and return nothing, so they can be bound to UI button click
 * events.
 */
using UnityEngine;

public class CharisoAd : MonoBehaviour {
	public GameObject adPannel;
	public GameObject adBtn;
	public GameObject adCBtn;
	public GameObject btnChari1;
	public GameObject btnChari2;
	public GameObject btnChari3;
	public GameObject btnChari4;
	public GameObject btnChari5;
	public GameObject btnChari6;
	public GameObject btnChari7;
	public GameObject btnChari8;
	public GameObject btnChari9;
	public GameObject btnChari10;

	private bool isShowPannel;

	// Use this for initialization
	void Start () {
		// The flag starts false while adPannel keeps whatever active state the scene gave it, so
		// the first click always takes the opening branch.
		isShowPannel = false;
		adCBtn.SetActive (false);
		btnChari9.SetActive (false);
		btnChari10.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Each handler passes a market: scheme address to Application.OpenURL, which hands it to the
	/// device rather than loading it inside the game.
	/// </summary>
	public void OnClickedChari3rd () {
		Application.OpenURL ("market://details?id=com.solrefen.chariso3rdrace");
	}
	public void OnClickedChariNew () {
		Application.OpenURL ("market://details?id=com.solrefen.charisodx");
	}
	public void OnClickedChari3d1 () {
		Application.OpenURL ("market://details?id=com.solrefen.chariso3d");
	}
	public void OnClickedChari3d2 () {
		Application.OpenURL ("market://details?id=com.solrefen.chariso3dii");
	}
	public void OnClickedChari3d3 () {
		Application.OpenURL ("market://details?id=com.solrefen.chariso3diii");
	}
	public void OnClickedChariDx1 () {
		Application.OpenURL ("market://details?id=com.solrefen.charisodx");
	}
	public void OnClickedChariDx2 () {
		Application.OpenURL ("market://details?id=com.solrefen.charisodx2");
	}
	public void OnClickedChariGU () {
		Application.OpenURL ("market://details?id=com.solrefen.wizardchariso");
	}
	public void OnClickedChariPZL () {
		Application.OpenURL ("market://details?id=com.solrefen.wizardcharisolite");
	}
	public void OnClickedChariPZ () {
		Application.OpenURL ("market://details?id=com.solrefen.wizardcharisolite");
	}
	public void OnClickedMore () {
		Application.OpenURL ("market://search?q=pub:Solrefen+Corporation");
	}

	/// <summary>
	/// The toggle follows isShowPannel, not adPannel's own active state, so changing the panel from
	/// elsewhere would put the buttons out of step with it.
	/// </summary>
	public void OnButtonClicked () {
		if(!isShowPannel){
			isShowPannel = true;
			adPannel.SetActive (true);
			adBtn.SetActive (false);
			adCBtn.SetActive (true);
		}else{
			isShowPannel = false;
			adPannel.SetActive (false);
			adBtn.SetActive (true);
			adCBtn.SetActive (false);
		}
	}
}
