using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {
	public string videoID;

	public static string UnityAdsID;
	// Use this for initialization
	void Start () {
		UnityAdsID = videoID;
		Advertisement.Initialize(UnityAdsID,true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Shows only when an ad is ready; otherwise the callback is never invoked.
	/// </summary>
	public static void showUnityAds(ShowOptions callback = null)
		{
		if (Advertisement.isReady ()) {
			Advertisement.Show (null, callback);
		}
	}
}
