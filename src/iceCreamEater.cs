/*
 * Steps the sprite through iceSprites on each click, playing clip unless the AudioManager is
 * muted. Once the last frame shows, it returns to frame 0 two seconds later.
 */
using UnityEngine;
using System.Collections;

public class icecreamEater : MonoBehaviour
{
    public AudioClip clip;
    public Sprite[] iceSprites = new Sprite[5];
    private AudioSource audioSource;
    private int sprIndex;
    private SpriteRenderer sprRend;

    void Start()
    {
        sprRend = gameObject.GetComponent<SpriteRenderer>();

        audioSource = GetComponent<AudioSource>();
        // Adds an AudioSource when none is attached, so PlayOneShot later has a source to play on.
        if (audioSource == null) {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.volume = 0.5f;
    }

    void Update()
    {
        
    }

    void OnMouseDown()
    {
        // A click on the last frame does not advance; it only restarts the pending reset below.
        if (sprIndex != iceSprites.Length - 1)
        {
            sprIndex++;
            if (!AlvoDex.Utility.AudioManager.instance.mute && clip != null)
            {
                audioSource.PlayOneShot(clip);
            }
            sprIndex %= iceSprites.Length;
            sprRend.sprite = iceSprites[sprIndex];
        }

        if (sprIndex == iceSprites.Length -1){
            // Only the reset of the latest tap stays pending, so an earlier one cannot undo new
            // progress.
            StopAllCoroutines();
            StartCoroutine(showIceCream());
        }
    }

    /// <summary>
    /// After two seconds, shows frame 0 and rewinds sprIndex so the next click starts the sequence
    /// over.
    /// </summary>
    IEnumerator showIceCream(){
        yield return new WaitForSeconds(2f);
        sprRend.sprite = iceSprites[0];
        sprIndex = 0;
    }
}
