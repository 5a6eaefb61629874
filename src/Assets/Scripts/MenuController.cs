/*
 * Builds the pack menu: 10 packs for "regular" and 7 otherwise, one button per pack with a
 * progress slider and a colour from a shared palette. Awake also grants 100 starting coins
 * whenever all twenty saved level counters are zero, and fills the static colorButton palette that
 * GameManager uses for right and wrong answers. Tapping a pack saves its index and loads the next
 * scene, unless the pack's saved level reads 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {

    public int packCount;
    public static Color[] colorButton;

    public GameObject buttonMaster;
    public GameObject panelAlreadyComplete;
    public GameObject panelInfo;
    public Image splash;
    public Text gemText;

    private string tipe;

    public AudioSource sfx;
    public AudioClip[] clip;

    private void Awake() {
        sfx.clip = clip[1];
        sfx.Play();
        StartCoroutine(shoSplash());

        tipe = PlayerPrefs.GetString("soali", "regular");

        if (tipe == "regular") {
            packCount = 10;
        } else {
            panelInfo.SetActive(true);
            packCount = 7;
        }

        RectTransform rt = buttonMaster.transform.parent.GetComponent<RectTransform>();
        // Content height grows by 146.25 per pack, e.g. 10 packs give 1462.5.
        rt.sizeDelta = new Vector2(960, 146.25f * packCount);

        int check = 0;
        // Sums saved levels for packs 0 to 9 of both types; a total of zero resets coins to 100.
        for (int i=0; i<10; i++) {
            check += PlayerPrefs.GetInt("regular" + i + "leveli", 0);
            check += PlayerPrefs.GetInt("local" + i + "leveli", 0);
        }

        if (check == 0) {
            DataManager.Coin = 100;
        }

        // Eight colours; GameManager uses index 3 to mark a correct answer and index 4 to mark a
        // wrong one.
        colorButton = new Color[8] { new Color(0.6431373f, 0.6901961f, 0.1803922f), new Color(0.9647059f, 0.8235294f, 0.1843137f), new Color(0.9647059f, 0.6392157f, 0.1843137f),
                                              new Color(0.1843137f, 0.7058824f, 0.9647059f), new Color(0.9176471f, 0.30980393f, 0.5294118f), new Color(0.8784314f, 0.7843137f, 0.5254902f),
                                              new Color(0, 0.6745098f, 0.8117647f), new Color(1, 0.5764706f, 0.23921569f) };

        GenerateMenu();
        gemText.text = DataManager.Coin.ToString();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
            Back();
    }

    public void Back() {
        Application.LoadLevel(Application.loadedLevel - 1);
    }

    IEnumerator shoSplash() {
        splash.enabled = true;
        yield return new WaitForSeconds(1);
        splash.enabled = false;
    }

    private void GenerateMenu() {
        
        buttonMaster.GetComponent<Button>().onClick.AddListener(()=>EnterPack(0));
        // Slider shows saved level out of 10, and a pack flagged as finished is forced to full.
        buttonMaster.GetComponentInChildren<Slider>().value = PlayerPrefs.GetInt(tipe + "0leveli", 0)/10f;

        if (PlayerPrefsX.GetBool(tipe + 0 + "selesaii")) {
            buttonMaster.GetComponentInChildren<Slider>().value = 1;
        }

        buttonMaster.GetComponent<Image>().color = colorButton[0];


        for (int i = 1; i < packCount; i++) {
            GameObject btn = Instantiate(buttonMaster) as GameObject;

            // Copied into a local so each listener keeps its own pack index instead of the loop
            // variable.
            int temp = i;
            btn.GetComponent<Button>().onClick.AddListener(()=>EnterPack(temp));

            btn.GetComponentInChildren<Text>().text = "LEVEL " + (i+1).ToString();

            if (PlayerPrefsX.GetBool(tipe + i + "selesaii")) {
                btn.GetComponentInChildren<Slider>().value = 1;
            } else {
                btn.GetComponentInChildren<Slider>().value = PlayerPrefs.GetInt(tipe + temp + "leveli", 0) / 10f;
            }

            btn.transform.SetParent(buttonMaster.transform.parent);
            btn.transform.localScale = new Vector2(1, 1);

            // Wraps the index into the palette by repeated subtraction, e.g. pack 9 with 8 colours
            // uses colour 1.
            int idx = temp;
            while (idx >= colorButton.Length) {
                idx -= colorButton.Length;
            }

            btn.GetComponent<Image>().color = colorButton[idx];
        }
    }

    public void EnterPack(int pack) {
        // GetInt returns 0 for a pack never played, so only a saved value of exactly 10 blocks
        // entry.
        if (PlayerPrefs.GetInt(tipe+pack+"leveli") != 10) {
            PlayerPrefs.SetInt("packi", pack);
            Application.LoadLevel(Application.loadedLevel + 1);
        } else {
            // Deactivating the panel before activating it makes Unity enable it again even if it
            // is already showing.
            panelAlreadyComplete.SetActive(false);
            panelAlreadyComplete.SetActive(true);

            sfx.clip = clip[1];
            sfx.Stop();
            sfx.Play();
        }
    }
}
