// Stand-in for the RiseSdk ad service: no ad is shown, each call is written to the log. The reward video plays to
// its end at once.
using System;
using UnityEngine;

public class RiseSdk {
	public static readonly RiseSdk Instance = new RiseSdk();

	static void Log(string call) { Debug.Log("RiseSdk: " + call); }

	public void Init() { Log("Init"); }
	public void ShowBanner(string tag) { Log("ShowBanner " + tag); }
	public void CloseBanner() { Log("CloseBanner"); }
	public void ShowMore() { Log("ShowMore"); }
	public void ShowAd(string tag) { Log("ShowAd " + tag); }
	public void GotoGooglePlay() { Log("GotoGooglePlay"); }
	public void Share(bool withPicture) { Log("Share " + withPicture); }
	public void Rate() { Log("Rate"); }

	public void OnExit() {
		Log("OnExit");
		Application.Quit();
	}

	public void ShowRewardAd() {
		Log("ShowRewardAd");
		RiseSdkListener.RewardAdSuccess(0);
	}
}

public static class RiseSdkListener {
	public static event Action<int> GetRewardAdSuccessEvent;

	internal static void RewardAdSuccess(int id) { GetRewardAdSuccessEvent?.Invoke(id); }
}
