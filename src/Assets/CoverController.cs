/*
 * Drives the cover screen, which handles the back key, a confirm dialog for quitting or watching
 * an ad, entering the next scene, and picking a gallery image into a UI image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class CoverController : MonoBehaviour {
	public GameObject submitPanel;
	public GameObject confirmPanel;
	public InputField pathText;
	public Image pathImage;
	int idConfirm;

	void Update () {
		// Escape closes the submit panel if it is open; otherwise it asks for confirmation to
		// quit.
		if(Input.GetKeyDown(KeyCode.Escape)&&submitPanel.activeSelf){
			submitPanel.SetActive(false);
		}else if(Input.GetKeyDown(KeyCode.Escape)&&!submitPanel.activeSelf){
			setPanelConfirm(1);
		}
	}

	/// <summary>
	/// The id chooses what OnConfirm runs: 1 quits and 2 shows a rewarded ad. Child 3 is hidden and
	/// child 2 is shown before the prompt text is set.
	/// </summary>
	public void setPanelConfirm(int id){
		idConfirm = id;
		confirmPanel.SetActive(true);
		confirmPanel.transform.GetChild(3).gameObject.SetActive(false);
		confirmPanel.transform.GetChild(2).gameObject.SetActive(true);
		confirmPanel.GetComponentInChildren<Text>().text = "Are you sure?";
	}

	public void OnConfirm(){
		confirmPanel.SetActive(false);
		switch(idConfirm){
			case 1:ExitApplication();break;
			case 2:AddCoinByUnityAds();break;
		}
	}

	public void ExitApplication(){
		Application.Quit();
	}

	/// <summary>
	/// Loads the scene whose build index follows the current one, and saves the chosen type under
	/// "soali".
	/// </summary>
	public void EnterMenu(string tipe){
		Application.LoadLevel(Application.loadedLevel+1);
		PlayerPrefs.SetString("soali",tipe);
	}

	public void OpenImage(){
		// The handler subscribes before the picker opens and removes itself in OnImagePicked, so
		// each pick is handled once.
		SA_Singleton<AndroidCamera>.instance.OnImagePicked += OnImagePicked;
		
		SA_Singleton<AndroidCamera>.instance.GetImageFromGallery();
	}

	private void OnImagePicked(AndroidImagePickResult result)
	{
		// Picker is has been closed.
		// Notice that it might be closed without 
		// result. In case user cancled the dialog
		// or error occured.
		
		if(result.IsSucceeded) {
			
			Rect rect = new Rect(0, 0, result.image.width, result.image.height);
			
			// The pivot is the bottom-left corner, with one pixel per world unit.
			pathImage.sprite = Sprite.Create (result.image, rect, new Vector2(0f,0f), 1f);
			pathText.text = "loaded";
		} else {
			pathText.text = "gagal";
		}
		
		// IMPORTANT!!!! Dont forget to always unsubscribe!!!
		SA_Singleton<AndroidCamera>.instance.OnImagePicked -= OnImagePicked;
	}

	public void AddCoinByUnityAds()
	{
		ShowOptions options = new ShowOptions ();
		// Only a finished view adds 10 coins; a skipped or failed view gives nothing.
		options.resultCallback = (res) => {
			if (res == ShowResult.Finished) {
				DataManager.Coin += 10;
			}
		};
		AdsManager.showUnityAds (options);
	}
}
