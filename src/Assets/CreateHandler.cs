/*
 * Sends a user-made question to a server form with a name, a title and either a link or a category
 * label. It shows the result in an info panel and then hides its own object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;

public class CreateHandler : MonoBehaviour {
	[SerializeField] InputField nama;
	[SerializeField] InputField judul;
	[SerializeField] InputField linknya;
	public ToggleGroup tipe;
	public GameObject PanleInfo;
	/// <summary>
	/// Blocks a second submit while sendServer is still running; it is cleared when the request
	/// ends.
	/// </summary>
	bool processSubmit;

	// Use this for initialization
	void Start () {
		processSubmit = false;
		linknya.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void KategoriChange(){
		// Reads the label of the first active toggle, so the group must have one toggle on. Only
		// "Local Game" shows the link field.
		string kategori = tipe.ActiveToggles().FirstOrDefault().GetComponentInChildren<Text>().text;
		if(kategori == "Local Game"){
			linknya.gameObject.SetActive(true);
		}else{
			linknya.gameObject.SetActive(false);
		}
	}

	public void Submit(){
		PanleInfo.transform.GetChild(2).gameObject.SetActive(false);
		PanleInfo.transform.GetChild(3).gameObject.SetActive(true);
		if(processSubmit){
			PanleInfo.SetActive(true);
			PanleInfo.GetComponentInChildren<Text>().text = "Still processing";
		}else{
			string nama_char = nama.text;
			string judul_char = judul.text;
			string links = linknya.text;

			// Name and title must be non-empty; the link is optional.
			if(nama_char.Length == 0 || judul_char.Length == 0){
				PanleInfo.SetActive(true);
				PanleInfo.GetComponentInChildren<Text>().text = "Fields can't be blank";
			}else{
				// If the link is empty, the category label is posted in its place.
				if(linknya.text == string.Empty){
					links = tipe.ActiveToggles().FirstOrDefault().GetComponentInChildren<Text>().text;
				}
				processSubmit = true;
				StartCoroutine(sendServer(nama_char,judul_char,links));
			}
		}
	}

	IEnumerator sendServer(string nama, string judul, string ling){
		WWWForm form = new WWWForm();
		form.AddField("judul",judul);
		form.AddField("character",nama);
		form.AddField("link",ling);

		WWW www = new WWW("http://quizstudio.example/area51/telu/simpanAnime.php",form);
		yield return www;
		if (www.error == null){
			PanleInfo.SetActive(true);
			PanleInfo.GetComponentInChildren<Text>().text = "Question sent";
		}else{
			PanleInfo.SetActive(true);
			PanleInfo.GetComponentInChildren<Text>().text = "Question failed to send";
		}
		// Whatever the result, the form is hidden, the guard is cleared and name and title are
		// cleared; the link text is kept.
		this.gameObject.SetActive(false);
		processSubmit = false;
		allReset();
	}

	void allReset(){
		nama.text = string.Empty;
		judul.text = string.Empty;
	}
}
