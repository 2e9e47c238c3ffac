/*
 * Runs the chase. Each frame it grows a time-based distance score and raises the per-frame steps
 * timePlayer and timeEnemy by one level for every 500 units, up to a cap. It also nudges the
 * enemy's step so it stays close to the player's. SpeedUpStart and SpeedDownStart replace a step
 * for a set time, and Update then restores it from speedLastPlayer or speedLastEnemy, which hold
 * the base steps. Returning from background freezes time behind a resume panel until OnResume is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameConroller : MonoBehaviour{
  public PlayerController player;
  public CameraController cameraCtl;
  public GameObject cameraOb;

  public GameObject resumePannel;

  public Text scoreLabel;

  /// <summary>
  /// Whole units shown on the label, truncated from distanceTemp, which grows by 30 per second of
  /// scaled time.
  /// </summary>
  public int distance;
  private float distanceTemp;

  public bool gameOver;
  public float timeCtl;
  public float timePlayer;
  public float timeEnemy;
  public float timeLimitPlayer;
  private float timeLimitEnemy;
  /// <summary>
  /// Base steps including level-ups; temporary changes and the resume panel restore from these.
  /// </summary>
  private float speedLastPlayer;
  private float speedLastEnemy;
  public bool isSpeedChangePlayer;
  private bool isSpeedChangeEnemy;
  private float speedUp;
  private float speedDown;
  public bool isSpeedUp;
  public bool isSpeedDown;
  private int timeUpCntP;
  private int timeUpCntE;
  private float timeEnemyChase;
  private int lastDistance;
  // Start is called before the first frame update
  void Start(){
    ADGUnitySDK.hideADG();
    ADGUnitySDK.pauseADG();
    ADGUnitySDK2.showADG();
    ADGUnitySDK2.resumeADG();
    ADGUnitySDK.loadInterADG();

    cameraOb = GameObject.FindGameObjectWithTag("MainCamera");
    cameraCtl = cameraOb.GetComponent<CameraController>();

    resumePannel.SetActive(false);

    gameOver = false;
    Time.timeScale = 1;
    this.timeCtl = 0.016f;
    this.timePlayer = 0.013f;
    this.timeEnemy = 0.013f;
    speedLastPlayer = 0.013f;
    speedLastEnemy = 0.013f;
    speedUp = 1.2f;
    speedDown = 0.7f;
    timeEnemyChase = 1.4f;
    this.isSpeedChangePlayer = false;
    this.isSpeedChangeEnemy = false;
    timeLimitPlayer = 0;
    timeLimitEnemy = 0;
    timeUpCntP = 0;
    timeUpCntE = 0;
    lastDistance = 0;

    QualitySettings.vSyncCount = 0;
    Application.targetFrameRate = 60;
  }

  void Awake(){
    QualitySettings.vSyncCount = 0;
    Application.targetFrameRate = 60;
  }

  void OnApplicationPause(bool pauseStatus){
    if(pauseStatus){
      Debug.Log("バックグランドに移行したよ");
    } else{
      Debug.Log("バックグランドから復帰したよ");
      if(!player.IsDead()){
        // Zeroing both steps and Time.timeScale stops all motion until OnResume puts the base
        // steps back.
        this.timePlayer = 0f;
        this.timeEnemy = 0f;
        Time.timeScale = 0;
        resumePannel.SetActive(true);
      }
    }
  }

  public void OnResume(){
    this.timePlayer = speedLastPlayer;
    this.timeEnemy = speedLastEnemy;
    Time.timeScale = 1;
    resumePannel.SetActive(false);
  }

  public void OnHome(){
    Time.timeScale = 1;
    ADGUnitySDK2.hideADG();
    ADGUnitySDK2.pauseADG();
    SceneManager.LoadScene("Title");
  }
  // Update is called once per frame
  void Update(){
    if(this.gameOver){
      return;
    }

    // Taken from the previous frame's distance; each 500 units is one level, so 1200 gives 2.
    int timeUp = distance/500;
    
    distanceTemp += Time.deltaTime * 30f;

    distance = (int)distanceTemp;
    // A gain of more than 100 in one frame is dropped and the previous distance kept.
    if(distance - lastDistance > 100 ){
      distance = lastDistance;
      lastDistance = distance;
    } else {
      lastDistance = distance;
    }

    // Only one level is applied per frame, so a jump of timeUp from 0 to 2 moves the step over two
    // frames: 0.013, 0.014, 0.015. A level that passes 0.0247 is clamped back on the next frame.
    if(!this.isSpeedChangePlayer){
      if(timePlayer < 0.0247f){
        if(distance > 0 && timeUp > timeUpCntP){
          timeUpCntP++;
          this.timePlayer = speedLastPlayer + 0.001f;
          this.speedLastPlayer = this.timePlayer;
        }
      } else {
        this.timePlayer = 0.0247f;
        this.speedLastPlayer = this.timePlayer;
      }
    } else {
      // While a temporary change runs, level-ups wait; once the timer drops below zero the base
      // step returns.
      timeLimitPlayer -= Time.deltaTime;
      if(timeLimitPlayer < 0){
        this.isSpeedChangePlayer = false;
        this.timePlayer = speedLastPlayer;
      }
    }

    if(!this.isSpeedChangeEnemy){
      if(timeEnemy < 0.0247f){
        if(distance > 0 && timeUp > timeUpCntE){
          timeUpCntE++;
          this.timeEnemy = speedLastEnemy + 0.001f;
          this.speedLastEnemy = this.timeEnemy;
        }
      } else {
        this.timeEnemy = 0.0247f;
        this.speedLastEnemy = this.timeEnemy;
      }
    } else {
      timeLimitEnemy -= Time.deltaTime;
      if(timeLimitEnemy < 0){
        this.isSpeedChangeEnemy = false;
        this.timeEnemy = speedLastEnemy;
      }
    }

    // Enemy catch-up: a faster player gives the enemy 1.1 times its base step for 0.3 s, and equal
    // steps do the same every 1.4 s. An enemy step above 1.4 times the player's is cut to 0.97 of
    // its base.
    if(this.timePlayer > this.timeEnemy){
      this.timeEnemy = speedLastEnemy * 1.1f;
      this.timeLimitEnemy = 0.3f;
      this.isSpeedChangeEnemy = true;
    } else if(this.timePlayer == this.timeEnemy){
      timeEnemyChase -= Time.deltaTime;
      if(timeEnemyChase < 0){
        timeEnemyChase = 1.4f;
        this.timeEnemy = speedLastEnemy * 1.1f;
        this.timeLimitEnemy = 0.3f;
        this.isSpeedChangeEnemy = true;
      }
    } else if(this.timePlayer * 1.4f < this.timeEnemy){
      this.timeEnemy = speedLastEnemy * 0.97f;
      this.timeLimitEnemy = 0.3f;
      this.isSpeedChangeEnemy = true;
    }

    if(distance >= 0){
      // For example, 12345 becomes "12,345m".
      scoreLabel.text = string.Format("{0:#,##0}", distance) + "m";
    }
  }

  public void SpeedUpStart(string target, float gagePer){
    if(target == "PLAYER"){
      // With gagePer 1 and base 0.013 this gives 0.013 + 0.013 * 2 / 10 = 0.0156 for 0.6 s.
      timePlayer = speedLastPlayer + (speedLastPlayer * (gagePer+1) /10);
      timeLimitPlayer = gagePer*0.5f+0.1f;
      this.isSpeedChangePlayer = true;
      this.isSpeedUp = true;
      this.isSpeedDown = false;
      this.cameraCtl.cameraMvTime = 0.1f;
      this.cameraCtl.cameraMvSpeed = gagePer;
      this.cameraCtl.cameraDirection = 1;
    } else {
      // The enemy uses the fixed timeCtl rather than its base, giving 0.016 * 1.2 = 0.0192 for 0.5
      // s.
      timeEnemy = timeCtl * speedUp;
      timeLimitEnemy = 0.5f;
      this.isSpeedChangeEnemy = true;
    }
  }

  public void SpeedDownStart(string target, float gagePer){
    if(target == "PLAYER"){
      // With gagePer 1 and base 0.013 this gives 0.0104 for 0.6 s; the enemy branch gives 0.016 *
      // 0.7 = 0.0112.
      timePlayer = speedLastPlayer - (speedLastPlayer * (gagePer+1) /10);
      timeLimitPlayer = gagePer*0.5f+0.1f;
      this.isSpeedChangePlayer = true;
      this.isSpeedUp = false;
      this.isSpeedDown = true;
      this.cameraCtl.cameraMvTime = 0.1f;
      this.cameraCtl.cameraMvSpeed = gagePer;
      this.cameraCtl.cameraDirection = -1;
    } else {
      timeEnemy = timeCtl * speedDown;
      timeLimitEnemy = 0.5f;
      this.isSpeedChangeEnemy = true;
    }
  }
  public void GameOver(){
    this.timePlayer = 0f;
    this.timeEnemy = 0f;
    // With the base steps at zero, a later OnResume or timer expiry restores zero.
    this.speedLastPlayer = 0;
    this.speedLastEnemy = 0;
  }

  private int CalcScore(){
    // Truncates the player's z position to an int.
    return (int)player.transform.position.z;
  }


}
