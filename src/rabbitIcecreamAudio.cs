/*
 * Clicks alternate an open flag; on each opening click the frame index from bigIcecreamFraming on
 * BigIceCreamGO picks the clip, yellow for 0 to 4 and blue for 5 to 9, played through
 * AudioManager's dialog coroutine, and any other index plays nothing.
 */
using AlvoDex.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rabbitIcecreamAudio : MonoBehaviour
{
    bool isOpen;
    public AudioClip blueIceAudio;
    public AudioClip yellowIceAudio;
    public GameObject BigIceCreamGO;
    private void OnMouseDown()
    {
        if (!isOpen)
        {
            isOpen = true;
            int frameIndex = BigIceCreamGO.GetComponent<bigIcecreamFraming>().getFrameIndex();
            StartCoroutine(playClip(frameIndex));
        }
        else
        {
            isOpen = false;
        }
    }

    IEnumerator playClip(int frameInd)
    {
        if (frameInd >= 0 && frameInd <= 4)
            yield return StartCoroutine(AudioManager.instance.playDialog(yellowIceAudio));

        if (frameInd >= 5 && frameInd <= 9)
            yield return StartCoroutine(AudioManager.instance.playDialog(blueIceAudio));
    }
}
