/*
 * Creates eight copies of the btn template under puzzleField in Awake, naming them "0" to "7",
 * activating each and keeping its local layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddButton : MonoBehaviour
{
    [SerializeField]
    public Transform puzzleField;
    [SerializeField]
    public GameObject btn;

    void Awake()
    {
        for (int i = 0; i < 8; i++)
        {
            GameObject button = Instantiate(btn);
            button.name = "" + i;
            button.SetActive(true);
            button.transform.SetParent(puzzleField, false);


        }
    }
}
