/*
 * Holds the shared game state in statics, including the answer, hint and reveal counters. Coins
 * are kept in PlayerPrefs. It loads the current word and hint from an XML asset by type, pack and
 * level, scores a solved word, and shares either a set picture or a screenshot through an Android
 * share intent.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class DataManager : MonoBehaviour {
	[SerializeField] string shareCaption;
	[SerializeField] string shareMessage;
	[SerializeField] Texture2D sharePicture;
	public TextAsset listKata;
	public static string answer;
	public static string hint;
	public static int levelCount;
	public static int maxReveal;
	public static int currentReveal;
	public static int aditionalReveal;

	string[] mapTemp;

	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Read from and written to PlayerPrefs on each access, so the balance persists between
	/// sessions.
	/// </summary>
	public static int Coin{
		get{
			return PlayerPrefs.GetInt("GEMi",0);
		}
		set{
			PlayerPrefs.SetInt("GEMi",value);
		}
	}

	public void Share(){
		if (sharePicture == null) {
			StartCoroutine (shareScreenShoot ());
		} else {
			AndroidSocialGate.StartShareIntent (shareCaption, shareMessage, sharePicture, string.Empty);
		}
	}
	
	IEnumerator shareScreenShoot() {
		// We should only read the screen after all rendering is complete
		yield return new WaitForEndOfFrame();
		
		// Create a texture the size of the screen, RGB24 format
		int width = Screen.width;
		int height = Screen.height;
		var tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
		tex.Apply();
		
		AndroidSocialGate.StartShareIntent("ask friends", "what character is this? please help me to guess it. http://quizstudio.example/animequiz2. \nhttps://play.google.com/store/apps/details?id=com.quizstudio.animequiz2", tex, string.Empty);
		
		// Destroy my texture once we're done
		Destroy( tex );
	}

	public static void CalculateScore (){
		// Integer division drops any remainder. For example, maxReveal 20000 and currentReveal
		// 5000 give 15000/500+30 = 60, which doubles to 120 for "local". A gap under 500 adds
		// nothing beyond the base 30.
		int win = (maxReveal-currentReveal)/500+30;
		if(GameManager.typeSoal == "local"){
			win *= 2;
		}
		Coin = Coin + win;
	}

	/// <summary>
	/// Costs 50 coins and lowers currentReveal by aditionalReveal. With under 50 coins, nothing
	/// changes.
	/// </summary>
	public void AddReveal(){
		if(Coin >= 50){
			currentReveal -= aditionalReveal;
			Coin -= 50;
		}
	}

	public void LoadWordList(){
		// The saved reveal is keyed by type and pack together and defaults to 0.
		currentReveal = PlayerPrefs.GetInt("lastUsedRevi"+GameManager.typeSoal+GameManager.pack,0);
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(listKata.text);
		XmlNode packNode;
		// Only "regular" reads "pack" nodes; every other type reads "packLocal". The level indexes
		// the word and hint lists in parallel.
		if(GameManager.typeSoal == "regular"){
			packNode = xmlDoc.FirstChild.SelectNodes ("pack")[GameManager.pack];
		}else{
			packNode = xmlDoc.FirstChild.SelectNodes ("packLocal")[GameManager.pack];
		}
		answer = packNode.SelectNodes("word")[GameManager.level].InnerText;
		hint = packNode.SelectNodes("hint")[GameManager.level].InnerText;
	}
}
