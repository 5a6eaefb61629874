/*
 * Runs one puzzle screen: the player guesses the word behind a picture by tapping shuffled letter
 * buttons that fill answer boxes left to right, and clearing a box by tapping it. Awake reads the
 * saved type, pack and level from PlayerPrefs and builds the board, and Update checks the answer
 * once every box is filled. Coin-costing helpers (reveal a letter, remove a decoy, more scratch,
 * hint, ad skip) go through ShowConfirmDialog and then ConfirmButton. Progress, reveal counts and
 * the scratched overlay are saved on a correct answer, on NextLevel and on Back, for
 * MenuController and RectUtil to read later.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {

    public GameObject PopUp;
    public GameObject rewardPanel;
    public GameObject imageBlock;

    public GameObject buttonMaster;
    public GameObject wordMaster;
    public GameObject buttonGroup;
    public GameObject buttonNext;
    public GameObject buttonHintGroup;

    public Text levelText;
    public Text gemText;
    public RawImage scratchedTexture;
    public Image mainImage;
    public Image splash;
    public Slider progressLevel;

    public AudioSource sfxSource;
    public AudioClip[]  sfx;

    /// <summary>
    /// Static so RectUtil can read level, pack and typeSoal; level is 0-based while the board is
    /// built and is incremented at the end of Awake.
    /// </summary>
    public static int level;
    public static int pack;

    private GameObject[] LetterBox;

    private DataManager dataManager;

    private bool shouldChecked;

    public static bool levelIsComplete;

    private Color ori;

    /// <summary>
    /// Twelve slots hold the answer letters plus random decoys, so an answer longer than 12
    /// characters would make Array.Copy throw.
    /// </summary>
    private char[] availableLetter = new char[12];
    private string separator = " ";
    /// <summary>
    /// Counts filled boxes, including separator boxes that GenerateWord pre-fills, so it equals
    /// arrayAnswer.Length exactly when every box holds a character.
    /// </summary>
    private int letterPerAnswerCounter;

    /// <summary>
    /// Set by ShowConfirmDialog and read by ConfirmButton, so the dialog must be shown before it is
    /// confirmed.
    /// </summary>
    private int idConfirm;
    public static string typeSoal;

    private string Answer;
    private char[] arrayAnswer;

    private void Awake() {
        sfxSource.clip = sfx[3];
        sfxSource.Play();
        StartCoroutine(shoSplash());

        typeSoal = PlayerPrefs.GetString("soali", "regular");
        pack = PlayerPrefs.GetInt("packi", 0);
        // Per-pack progress key, e.g. type "regular" and pack 2 give "regular2leveli".
        level = PlayerPrefs.GetInt(typeSoal + pack+"leveli", 0);

        dataManager = GetComponent<DataManager>();
        dataManager.LoadWordList();

        // Slider shows progress out of 10 levels, e.g. level 3 gives 0.3.
        progressLevel.value = level / 10f;
        ori = wordMaster.GetComponent<Image>().color;

        levelText.text = "LEVEL " + (pack + 1).ToString();

        Answer = DataManager.answer;
        shouldChecked = true;

        arrayAnswer = Answer.ToUpper().ToCharArray();
        LetterBox = new GameObject[arrayAnswer.Length];

        buttonGroup.SetActive(true);
        buttonNext.SetActive(false);
        GenerateButton();
        GenerateWord();

        // LoadImage must run before the increment below, because it uses the 0-based level in the
        // resource name.
        LoadImage();

        PenataanGridWord();

        level++;
        levelIsComplete = false;
    }

    IEnumerator shoSplash() {
        splash.enabled = true;
        yield return new WaitForSeconds(1);
        splash.enabled = false;
    }

    private void Update() {
        gemText.text = DataManager.Coin.ToString();
        // shouldChecked stops CheckAnswer from repeating every frame on a full board; only
        // DeleteLetter sets it back.
        if (letterPerAnswerCounter == arrayAnswer.Length && shouldChecked==true)
            CheckAnswer();

        if (Input.GetKeyDown(KeyCode.Escape))
            Back();
    }

    IEnumerator LevelComplete() {
        PlayerPrefsX.SetBool(typeSoal + pack + "selesaii", true);
        PlayerPrefs.SetInt(typeSoal + pack + "leveli", 0);

        buttonNext.SetActive(false);
        yield return new WaitForSeconds(4);
        PopUp.SetActive(true);
        PopUp.GetComponentInChildren<Text>().text = "level " + (pack + 1).ToString() + " complete";
        PopUp.transform.GetChild(1).gameObject.SetActive(false);
        PopUp.transform.GetChild(2).gameObject.SetActive(true);
    }

    /// <summary>
    /// Cell size is 81.5 for 7 or 8 characters and 95 otherwise; above 8 characters the grid
    /// switches to a fixed row count anchored at the top.
    /// </summary>
    private void PenataanGridWord() {
        GridLayoutGroup grid = wordMaster.transform.parent.GetComponent<GridLayoutGroup>();
        if (arrayAnswer.Length >= 7 && arrayAnswer.Length <= 8) {
            grid.cellSize = new Vector2(81.5f, 81.5f);
        } else {
            grid.cellSize = new Vector2(95,95);
        }

        if (arrayAnswer.Length > 8) {
            grid.childAlignment = TextAnchor.UpperCenter;
            grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        } else {
            grid.childAlignment = TextAnchor.MiddleCenter;
            grid.constraint = GridLayoutGroup.Constraint.Flexible;
        }
    }

    /// <summary>
    /// Builds the twelve letter buttons by copying the answer, padding with random A to Z, then
    /// shuffling in place by swapping each slot with a random slot at or after it.
    /// </summary>
    private void GenerateButton() {
        System.Array.Copy(arrayAnswer, availableLetter, arrayAnswer.Length);

        for (int random = arrayAnswer.Length; random < availableLetter.Length; random++) {
            availableLetter[random] = (char)('A' + Random.Range(0, 26));
        }

        //Shuffle
        for (int i = 0; i < availableLetter.Length; i++) {
            char temp = availableLetter[i];
            // Separator spaces are swapped out for random letters on both sides of the swap, so a
            // space never becomes a tappable button.
            if (temp == separator[0]) {
                temp = (char)('A' + Random.Range(0, 26));
            }

            int randomIndex = Random.Range(i, availableLetter.Length);
            availableLetter[i] = availableLetter[randomIndex];

            if (availableLetter[i] == separator[0]) {
                availableLetter[i] = (char)('A' + Random.Range(0, 26));
            }

            availableLetter[randomIndex] = temp;
        }

        Transform btnGroup = buttonMaster.transform.parent;
        buttonMaster.GetComponentInChildren<Text>().text = availableLetter[0].ToString();
        // The template button becomes slot 0; the clones get their own closure over btn, so each
        // click passes its own button.
        buttonMaster.GetComponent<Button>().onClick.AddListener(() => FillLetter(buttonMaster));


        for (int i = 1; i < availableLetter.Length; i++) {
            GameObject btn = Instantiate(buttonMaster) as GameObject;
            btn.GetComponentInChildren<Text>().text = availableLetter[i].ToString();
            btn.GetComponent<Button>().onClick.AddListener(() => FillLetter(btn));

            btn.transform.SetParent(btnGroup);
            btn.transform.localScale = new Vector2(1, 1);
        }
    }

    /// <summary>
    /// Builds one answer box per answer character, using the template box as box 0 and cloning the
    /// rest into the same parent.
    /// </summary>
    private void GenerateWord() {

        Transform wordGroup = wordMaster.transform.parent;

        wordMaster.GetComponent<Button>().onClick.AddListener(() => DeleteLetter(wordMaster.GetComponentInChildren<Text>()));
        LetterBox[0] = wordMaster;

        for (int i = 1; i < arrayAnswer.Length; i++) {
            GameObject btn = Instantiate(wordMaster) as GameObject;
            btn.transform.SetParent(wordGroup);
            btn.transform.localScale = new Vector2(1, 1);
            btn.GetComponent<Button>().onClick.AddListener(() => DeleteLetter(btn.GetComponentInChildren<Text>()));

            // Separator positions are pre-filled, locked and counted, so the player never has to
            // fill them; the loop starts at 1, so box 0 is never treated this way.
            if (arrayAnswer[i] == separator[0]) {
                btn.GetComponentInChildren<Text>().text = arrayAnswer[i].ToString();
                btn.GetComponent<Button>().interactable = false;
                letterPerAnswerCounter++;
            }

            LetterBox[i] = btn;
        }

    }

    /// <summary>
    /// Fills the first box whose text is empty and records the source button on it; pre-filled
    /// separator boxes are skipped because their text is a space.
    /// </summary>
    public void FillLetter(GameObject triggeredLetter) {
        for (int i = 0; i < LetterBox.Length; i++) {
            if (LetterBox[i].GetComponentInChildren<Text>().text == string.Empty) {
                LetterBox[i].GetComponentInChildren<Text>().text = triggeredLetter.GetComponentInChildren<Text>().text;
                LetterBox[i].GetComponent<LetterBoxProperties>().linkedButton = triggeredLetter;
                triggeredLetter.GetComponent<Button>().interactable = false;
                // The button is locked and its first child hidden, so a letter can be placed only
                // once until it is restored.
                triggeredLetter.transform.GetChild(0).gameObject.SetActive(false);

                letterPerAnswerCounter++;

                sfxSource.clip = sfx[3];
                sfxSource.Play();

                break;
            }
        }
    }

    /// <summary>
    /// Clearing an empty box does nothing; otherwise the counter drops, never below zero, and
    /// shouldChecked is re-armed so a refilled board is checked again.
    /// </summary>
    public void DeleteLetter(Text isi) {
        if (isi.text != string.Empty) {
            if(letterPerAnswerCounter > 0)
            letterPerAnswerCounter--;
            isi.text = string.Empty;
            print(isi.text);
            shouldChecked = true;

            sfxSource.clip = sfx[0];
            sfxSource.Play();

            for (int i = 0; i < LetterBox.Length; i++) {
                LetterBox[i].GetComponent<Image>().color = ori;
            }

            sfxSource.clip = sfx[3];
            sfxSource.Play();
        }
    }

    /// <summary>
    /// Compares the first character of each box's text with the uppercased answer; it is reached
    /// only on a full board, so every box has a character.
    /// </summary>
    public void CheckAnswer() {

        shouldChecked = false;

        char[] word = new char[arrayAnswer.Length];

        for (int i = 0; i < arrayAnswer.Length; i++) {
            word[i] = LetterBox[i].GetComponentInChildren<Text>().text[0];
        }

        if (ArraysEqual(arrayAnswer, word)) {

            for (int i = 0; i < arrayAnswer.Length; i++) {
                LetterBox[i].GetComponent<Image>().color = MenuController.colorButton[3];
                // Boxes still interactable lose their Button component; revealed and separator
                // boxes were already non-interactable.
                if (LetterBox[i].GetComponent<Button>().interactable)
                LetterBox[i].GetComponent<Button>().enabled = false;
            }

            buttonNext.SetActive(true);
            buttonGroup.SetActive(false);

            levelIsComplete = true;

            sfxSource.clip = sfx[1];
            sfxSource.Play();

            // level was already incremented in Awake, so this stores the index of the next level
            // to play.
            PlayerPrefs.SetInt(typeSoal + pack+"leveli", level);

            if (!PlayerPrefsX.GetBool(typeSoal + pack + "selesaii")) {
                DataManager.CalculateScore();
                // Coins shown are the unused scratch allowance divided by 500, e.g. maxReveal
                // 143244 and currentReveal 43244 give +200.
                rewardPanel.transform.GetChild(0).GetComponent<Text>().text = "+" + ((DataManager.maxReveal - DataManager.currentReveal) / 500).ToString() + " coins";
                if (typeSoal == "local")
                    rewardPanel.transform.GetChild(1).GetComponent<Text>().text += "\n+DOUBLE COINS";
                rewardPanel.SetActive(true);
            } else {
                rewardPanel.transform.GetChild(0).GetComponent<Text>().text = "+0";
                rewardPanel.transform.GetChild(1).GetComponent<Text>().text = "level already passed";
                rewardPanel.SetActive(true);
            }

            // The tenth solved level of a pack also runs the pack-complete sequence.
            if (level >= 10) {
                StartCoroutine(LevelComplete());     
            }

            scratchedTexture.enabled = false;
            // Resetting the reveal count keeps the next level from inheriting this level's
            // scratched area.
            DataManager.currentReveal = 0;
            buttonHintGroup.SetActive(false);

        } else {

            for (int i = 0; i < arrayAnswer.Length; i++) {
                LetterBox[i].GetComponent<Image>().color = MenuController.colorButton[4];

                sfxSource.clip = sfx[2];
                sfxSource.Play();
            }
        }
    }

    /// <summary>
    /// Drops the cached overlay and saved reveal count for this pack, and sets lastOpenTilei to
    /// true so RectUtil starts the next level from the default overlay.
    /// </summary>
    public void NextLevel() {
        if (typeSoal == "regular") {
            ScratchTexture.textureRegular[pack] = null;
        } else {
            ScratchTexture.textureLocal[pack] = null;
        }

        PlayerPrefs.SetInt("lastUsedRevi" + typeSoal + pack, 0);
        PlayerPrefsX.SetBool("lastOpenTilei" + typeSoal + pack, true);

        if (level >= 10) {
            LevelComplete();
        } else {
            
            Application.LoadLevel(Application.loadedLevel);
        }

    }

    /// <summary>
    /// RefreshButton first clicks every interactable box, clearing the player's own letters; a
    /// random empty box is then filled from the first unused button holding the same letter.
    /// </summary>
    public void OpenOneLet() {

        RefreshButton();
        if (DataManager.Coin >= 50 && letterPerAnswerCounter < arrayAnswer.Length) {

            int idx;

            // Picks indexes until it finds an empty box; the counter check above means some box is
            // still short of a character.
            do {
                idx = Random.Range(0, arrayAnswer.Length);
            } while (wordMaster.transform.parent.GetChild(idx).GetComponentInChildren<Text>().text != string.Empty);
            
            foreach (Transform btn in buttonMaster.transform.parent) {
                if (btn.GetComponent<Button>().interactable && arrayAnswer[idx] == btn.GetComponentInChildren<Text>().text[0]) {
                    LetterBox[idx].GetComponentInChildren<Text>().text = arrayAnswer[idx].ToString();
                    LetterBox[idx].GetComponent<Button>().interactable = false;
                    btn.GetComponent<Button>().interactable = false;
                    btn.transform.GetChild(0).gameObject.SetActive(false);
                    letterPerAnswerCounter++;
                    break;
                }
            }
            // The 50 coins are taken after the search whether or not a matching button was found.
            DataManager.Coin -= 50;
        }
    }

    /// <summary>
    /// Locks and hides the first still-usable button whose letter is absent from the answer,
    /// charging 30 coins only when such a button exists.
    /// </summary>
    public void RemoveOneLet() {

        RefreshButton();
        foreach (Transform btn in buttonMaster.transform.parent) {
            if(DataManager.Coin >= 30 && btn.GetComponent<Button>().interactable == true && !System.Array.Exists(arrayAnswer, el => el == btn.GetComponentInChildren<Text>().text[0])) {
                btn.GetComponent<Button>().interactable = false;
                btn.GetComponentInChildren<Text>().enabled = false;
                DataManager.Coin -= 30;
                break;
            }
        }      
    }

    public void ShowHint() {
        Application.OpenURL(DataManager.hint);
    }

    /// <summary>
    /// Invoking onClick on an interactable box runs DeleteLetter on it; revealed and separator
    /// boxes are non-interactable and stay filled.
    /// </summary>
    private void RefreshButton() {
        foreach (Transform btn in wordMaster.transform.parent) {
            if (btn.GetComponent<Button>().interactable == true) {
                btn.GetComponent<Button>().onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// Caches the scratched overlay in ScratchTexture's static arrays, marks the tile as not
    /// freshly opened, and saves it to disk so RectUtil can restore it on return.
    /// </summary>
    public void Back() {
        Application.LoadLevel(Application.loadedLevel - 1);
        PlayerPrefsX.SetBool("lastOpenTilei" + typeSoal + pack, false);
        if (typeSoal == "regular") {
            ScratchTexture.textureRegular[pack] = scratchedTexture.texture as Texture2D;
        } else {
            ScratchTexture.textureLocal[pack] = scratchedTexture.texture as Texture2D;
        }

        StartCoroutine(SaveTexture());
        // Stores how much has been scratched so the allowance carries over when the pack is
        // reopened.
        PlayerPrefs.SetInt("lastUsedRevi" + typeSoal + pack, DataManager.currentReveal);
    }

    /// <summary>
    /// Waits for the end of the frame, then writes the overlay as PNG under the same path
    /// RectUtil.Start reads.
    /// </summary>
    IEnumerator SaveTexture() {
        yield return new WaitForEndOfFrame();
        Texture2D tex = scratchedTexture.texture as Texture2D;
        byte[] bytes = tex.EncodeToPNG();
        File.WriteAllBytes(Application.persistentDataPath + "//ScrathedPic"+typeSoal+pack+".png.bytes", bytes);
    }

    public void ShowCont() {
        PopUp.SetActive(true);
    }

    /// <summary>
    /// The id chosen here picks both the prompt text and the action ConfirmButton runs; child 1 is
    /// shown and child 2 hidden, the reverse of LevelComplete.
    /// </summary>
    public void ShowConfirmDialog(int conf) {
        idConfirm = conf;
        PopUp.transform.localScale = new Vector2(0,0);
        PopUp.SetActive(true);
        switch (idConfirm) {
            case 1:
                PopUp.GetComponentInChildren<Text>().text = "pay 50 to open 1 letter?";
                break;
            case 2:
                PopUp.GetComponentInChildren<Text>().text = "pay 30 to remove 1 letter?"; 
                break;
            case 3:
                PopUp.GetComponentInChildren<Text>().text = "pay 50 to add more scratch?";
                break;
            case 4:
                PopUp.GetComponentInChildren<Text>().text = "show hint?";
                break;
            case 5:
                PopUp.GetComponentInChildren<Text>().text = "watch video to skip this level";
                break;
        }
        PopUp.transform.GetChild(1).gameObject.SetActive(true);
        PopUp.transform.GetChild(2).gameObject.SetActive(false);

        sfxSource.clip = sfx[3];
        sfxSource.Play();
    }

    /// <summary>
    /// A finished ad fills every box with the answer and calls CheckAnswer directly, which is
    /// treated the same as a correct guess.
    /// </summary>
    private void UnityAds() {
        var options = new ShowOptions {
            resultCallback = res => {
                if (res == ShowResult.Finished) {
                    for (int i = 0; i < arrayAnswer.Length; i++) {
                        LetterBox[i].GetComponentInChildren<Text>().text = arrayAnswer[i].ToString();
                    }
                    CheckAnswer();
                }
            }
        };
        AdsManager.showUnityAds(options);
    }

    public void ConfirmButton() {
        PopUp.SetActive(false);
        switch (idConfirm) {
            case 1:
                OpenOneLet();
                break;

            case 2:
                RemoveOneLet();
                break;

            case 3:
                dataManager.AddReveal();
                break;

            case 4:
                ShowHint();
                break;

            case 5:
                UnityAds();
                break;
        }
        sfxSource.clip = sfx[3];
        sfxSource.Play();
    }

    void LoadImage() {
        // Resource name joins pack and 0-based level, e.g. pack 2 and level 3 give "soal-23".
        Texture2D tex = Resources.Load("picpac/"+typeSoal+"/soal-" + pack + level) as Texture2D;
        Rect rect = new Rect(0, 0, tex.width, tex.height);
        // Pivot at the bottom-left corner and one pixel per unit.
        mainImage.sprite = Sprite.Create(tex, rect, new Vector2(0, 0), 1);
    }

    /// <summary>
    /// Equal when both are the same reference, or when both are non-null with the same length and
    /// matching characters at every index.
    /// </summary>
    private bool ArraysEqual(char[] a1, char[] a2) {
        if (a1 == a2)
            return true;

        if (a1 == null || a2 == null)
            return false;

        if (a1.Length != a2.Length)
            return false;

        for (int i = 0; i < a1.Length; i++) {
            if (!a1[i].Equals(a2[i]))
                return false;
        }

        return true;
    }
}
