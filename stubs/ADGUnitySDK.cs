// Stand-in for the ad SDK (three banner/interstitial slots). Ads are not shown here: each call
// only writes what it would do to the log.
using UnityEngine;

public static class ADGUnitySDK {
	public static void initADG () { Debug.Log("ADG: init banner"); }
	public static void initInterADG () { Debug.Log("ADG: init interstitial"); }
	public static void showADG () { Debug.Log("ADG: show banner"); }
	public static void hideADG () { Debug.Log("ADG: hide banner"); }
	public static void pauseADG () { Debug.Log("ADG: pause banner"); }
	public static void loadInterADG () { Debug.Log("ADG: load interstitial"); }
	public static void showInterADG () { Debug.Log("ADG: show interstitial"); }
}

public static class ADGUnitySDK2 {
	public static void initADG () { Debug.Log("ADG2: init banner"); }
	public static void showADG () { Debug.Log("ADG2: show banner"); }
	public static void hideADG () { Debug.Log("ADG2: hide banner"); }
	public static void pauseADG () { Debug.Log("ADG2: pause banner"); }
	public static void resumeADG () { Debug.Log("ADG2: resume banner"); }
}

public static class ADGUnitySDK3 {
	public static void initADG () { Debug.Log("ADG3: init banner"); }
	public static void showADG () { Debug.Log("ADG3: show banner"); }
	public static void hideADG () { Debug.Log("ADG3: hide banner"); }
	public static void pauseADG () { Debug.Log("ADG3: pause banner"); }
	public static void resumeADG () { Debug.Log("ADG3: resume banner"); }
}
