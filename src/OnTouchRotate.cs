/*
 * A click tilts the object about z to 347 degrees, and the next click swings it back upright.
 * Update drives each move, snaps the angle at its end and plays clip once as the move starts. The
 * Instance property returns whichever instance ran Awake last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnTouchRotate : MonoBehaviour
{
    [Header("Sound Settings")]
    public AudioClip clip;
    public float playTime;

    private static OnTouchRotate instance;
    float timer;
    public GameObject abPash;
    [HideInInspector]
    public bool rotated;
    private bool goDown;
    private bool goUp;
    private int moveCounter;
    private bool playClip;

    AudioSource audioSource;

    private void Awake()
    {
        instance = this;
    }

    public static OnTouchRotate Instance
    {
        get
        {
            return instance;
        }
    }

    private void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        moveCounter = 0;
        rotated = false;
    }

    private void OnMouseDown()
    {
        if (rotated == false)
            goUp = true;
        else
            goDown = true;
    }

    private void Update()
    {
        if (goUp == true)
        {
            moveCounter++;
            timer += Time.deltaTime;
            // timer grows by the frame time every frame and is used as the step, so the turn
            // speeds up; at 60 fps about 40 frames cover the 13 degrees.
            gameObject.transform.Rotate(0, 0, -timer);

            Vector3 uprot = gameObject.transform.localEulerAngles;
            if (uprot.z <= 347)
            {
                uprot.z = 347;
                gameObject.transform.localEulerAngles = uprot;
                moveCounter = 0;
                goUp = false;
                rotated = true;
                timer = 0;
            }
        }

        if (goDown == true)
        {
            moveCounter++;
            timer += Time.deltaTime;
            gameObject.transform.Rotate(0, 0, timer);

            Vector3 rot = gameObject.transform.localEulerAngles;
            // Rising from 347, the angle stays above 347 until it wraps past 360 to a small value,
            // so the first reading of 20 or less marks the return.
            if (rot.z <= 20)
            {
                rot.z = 360;
                gameObject.transform.localEulerAngles = rot;

                if (abPash != null)
                    abPash.GetComponent<OnDragRotate>().resetWater();                
                moveCounter = 0;
                goDown = false;
                rotated = false;
                timer = 0;
            }
        }

        // moveCounter is 1 only on a move's first frame, so the clip starts once per move; a move
        // that ends on that frame resets it to 0 and plays nothing.
        if (moveCounter == 1)
        {
            playClip = true;
            moveCounter++;
        }

        if (playClip == true)
        {
            StartCoroutine(PlaySfx());
            playClip = false;
        }
    }

    IEnumerator PlaySfx()
    {
        audioSource.PlayOneShot(clip);
        yield return new WaitForSeconds(playTime);
        audioSource.Stop();
    }
}
