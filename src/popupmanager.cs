/*
 * Keeps references to a popup's title, content text, three button slots and related objects.
 * ResetPopup clears them all so the popup can be filled again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{
    public Text titleText;
    public Text countentText;
    public GameObject[] uiElement = new GameObject[3];
    public Text[] uiElementText = new Text[3];
    public GameObject popupobj;
    public GameObject internetconnectionobj;
    [HideInInspector]
    public Vector2 centerPos, rightPos, leftPos;
    public Button BgBtn;
    public Button closeBtn;
    public GameObject Loading;
    // Start is called before the first frame update
    void Start()
    {
        centerPos = new Vector2(0, -310);
        leftPos = new Vector2(-129, -101);
        rightPos = new Vector2(129, -101);
    }

    public void ResetPopup()
    {
        internetconnectionobj.SetActive(false);
        titleText.text = null;
        countentText.text = null;
        // Removing listeners stops handlers from an earlier popup firing on reused buttons;
        // uiElementText needs at least as many entries as uiElement.
        for (int i = 0; i < uiElement.Length; i++)
        {
            uiElement[i].GetComponent<Button>().onClick.RemoveAllListeners();
            uiElement[i].SetActive(false);
            uiElementText[i].text = null;
        }
    }
}
