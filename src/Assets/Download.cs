/*
 * Checks a server listing for question files named soal1, soal2 and so on, and offers to download
 * those missing from persistentDataPath/soal. check fills the queue. downloadButtonAction starts
 * download, which empties the queue file by file while showing progress in a popup. The cancel
 * flag, shared with the button handler, stops the loop.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class Download : MonoBehaviour {
	[SerializeField] GameObject downloadGO;
	[SerializeField] GameObject popUp;
	/// <summary>
	/// Queue of file names still to fetch. The head is removed only after it is written, so a retry
	/// resumes where it stopped.
	/// </summary>
	ArrayList listDownload;
	bool cancel;
	[SerializeField] AudioClip buttonClick;
	float timeLoadingText;

	// Use this for initialization
	void Start () {
		StartCoroutine (check ());
		timeLoadingText = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void batalDownload(){
	}

	void cancelButtonAction(){
		// The button reads "Cancel" only while a download runs. Stopping all coroutines there
		// leaves the queue as it was, ready to retry.
		if(popUp.transform.FindChild("ok").FindChild("okText").GetComponent<TextMesh>().text == "Cancel"){
			cancel = true;
			StopAllCoroutines();
			downloadGO.SetActive(true);
			downloadGO.transform.FindChild("text").GetComponent<TextMesh>().text = "Download gagal,\nmau ulang?";			
		}else{
			
		}
		popUp.SetActive(false);
	}

	void downloadButtonAction(){
		// Must be cleared before download starts, or the loop would quit at once.
		cancel = false;
		popUp.transform.FindChild("text").GetComponent<TextMesh>().text = "Downloading...";
		popUp.transform.FindChild("title").GetComponent<TextMesh>().text = "Update";
		popUp.transform.FindChild("ok").FindChild("okText").GetComponent<TextMesh>().text = "Cancel";
		popUp.SetActive(true);
		downloadGO.SetActive(false);
		StartCoroutine(download());
	}

	IEnumerator check(){
		WWW www = new WWW("http://quizstudio.example/area51/testsoal");
		yield return www;

		if(www.error==null){
			string temp = www.text;
			bool checking = true;
			if(!new DirectoryInfo(Application.persistentDataPath+"/soal").Exists){
				Directory.CreateDirectory(Application.persistentDataPath+"/soal");
			}
			listDownload = new ArrayList();
			int p = 0;
			// Probes soal1, soal2 and so on until a name is missing from the listing. For example,
			// if the listing has soal1 to soal3 and soal2.xml is on disk, the queue holds
			// soal1.xml and soal3.xml.
			while(checking){
				p++;
				if(temp.Contains("soal"+p)){
					if(!File.Exists(Application.persistentDataPath+"/soal/soal"+p+".xml")){
						listDownload.Add("soal"+p+".xml");
					}
				} else {
					checking = false;
				}
			}
			if(listDownload.Count > 0){
				downloadGO.SetActive(true);
			}
		}
	}

	IEnumerator download(){
		// The total is taken before the queue drains, so done = total minus remaining.
		int totDownloaded = listDownload.Count;
		// Checks that the server is reachable before touching the queue.
		WWW checkW = new WWW("http://quizstudio.example/area51/testsoal");
		yield return checkW;
		if(checkW.error != null){
			downloadGO.SetActive(true);
			popUp.SetActive(false);
			downloadGO.transform.FindChild("text").GetComponent<TextMesh>().text = "Download gagal,\nmau ulang?";
			cancel = true;
			yield break;
		}

		while(listDownload.Count > 0){
			string file = (string)listDownload[0];
			WWW www = new WWW("http://quizstudio.example/area51/testsoal/"+file);
			float time = Time.time;
			float persen = 0;
			while(!www.isDone){
				// If progress does not change for more than 5 seconds, the download is treated as
				// failed and the retry prompt is shown.
				if(((Time.time - time)>5)){
					downloadGO.SetActive(true);
					popUp.SetActive(false);
					downloadGO.transform.FindChild("text").GetComponent<TextMesh>().text = "Download gagal,\nmau ulang?";
					cancel = true;
				}else if(persen != www.progress){
					persen = www.progress;
					time = Time.time;
				}

				if(cancel){
					yield break;
				}
				// Shows the current file's percent and the count of files finished so far.
				popUp.transform.FindChild("text").GetComponent<TextMesh>().text = "Downloading...\n"+www.progress.ToString("0.0%")+"("+(totDownloaded-listDownload.Count)+"/"+totDownloaded+")";	
				yield return null;
			}
			popUp.transform.FindChild("text").GetComponent<TextMesh>().text = "Downloading...\n"+www.progress.ToString("0.0%")+"("+(totDownloaded-listDownload.Count)+"/"+totDownloaded+")";	
			if(www.error != null){
				downloadGO.SetActive(true);
				popUp.SetActive(false);
				downloadGO.transform.FindChild("text").GetComponent<TextMesh>().text = "Download gagal,\nmau ulang?";
				cancel = true;
				yield break;
			}
			// Saved under the same name so check will skip it next time.
			File.WriteAllBytes(Application.persistentDataPath+"/soal/"+file,www.bytes);
			listDownload.RemoveAt(0);
		}
		popUp.transform.FindChild("text").GetComponent<TextMesh>().text = "Downloading...\n100%("+totDownloaded+"/"+totDownloaded+")";	
		// Changing the button to "OK" makes the next press only close the popup.
		popUp.transform.FindChild("ok").FindChild("okText").GetComponent<TextMesh>().text = "OK";
	}
}
