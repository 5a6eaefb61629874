/*
 * Remembers which letter button filled this box; balikinButton re-enables that button and shows
 * its first child again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LetterBoxProperties : MonoBehaviour {

    public GameObject linkedButton;

    public void balikinButton() {
        if (linkedButton != null) {
            linkedButton.GetComponent<Button>().interactable = true;
            linkedButton.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
