/*
 * Fades the sprite from full to zero alpha while the dialog object is shown, then hides the dialog
 * once times reaches zero.
 */
using UnityEngine;

public class DialogAct3 : MonoBehaviour
{
    public float times=1;
    public SpriteRenderer sp;
    public GameObject dialog;
    Color startColor;
    void Start()
    {
        startColor = sp.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (times > 0)
        {
            sp.color = new Color(startColor.r, startColor.g, startColor.b, times);
            // Halving deltaTime slows the fade, so starting from times 1 it takes about two
            // seconds.
            times -= Time.deltaTime/2;
            dialog.SetActive(true);
        }
        else
        {
            dialog.SetActive(false);
        }
    }
}
