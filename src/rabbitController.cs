/*
 * On click, asks the IcecreamManager to end the rabbit's help and shows the big ice cream. It
 * plays the thanks dialog with a one-in-three chance.
 */
using UnityEngine;
using AlvoDex.TruckPuzzles;
using AlvoDex.Utility;

public class rabbitController : MonoBehaviour
{
    public GameObject bigIcecreamGo;
    public IcecreamManager myIcecreamManager;
    public AudioClip tnxDialog;

    void OnMouseDown()
    {
        if (myIcecreamManager != null)
        {
            StartCoroutine(myIcecreamManager.disableRabbitHelp(false));
        }
        if (bigIcecreamGo != null)
        {
            bigIcecreamGo.SetActive(true);
        }
        // Integer Random.Range excludes its maximum, so rnd is 0, 1 or 2.
        int rnd = Random.Range(0,3);

        if (rnd == 0 && tnxDialog != null) {
            StartCoroutine(AudioManager.instance.playDialog(tnxDialog));
        }

    }

}
