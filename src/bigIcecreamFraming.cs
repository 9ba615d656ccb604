/*
 * Steps an ice cream sprite through its frames, one frame per click, and plays a sound at each
 * step. When the next frame index is a multiple of eachFramesCount, a click instead toggles
 * isSetFalse and swaps which object takes input.
 */
using UnityEngine;
using AlvoDex.Utility;

public class bigIcecreamFraming : MonoBehaviour
{   public Sprite [] icecreamFrames = new Sprite[20];

    int eachFramesCount = 5;
    /// <summary>
    /// Holds the index of the next frame to show. Frame 0 is already shown by Start, so counting
    /// begins at 1.
    /// </summary>
    int sprIndex = 1;
    
    public SpriteRenderer sprRenderer;
    public GameObject hoodGo;
    public AudioClip clip;

    AudioSource audioSource;




    bool isSetFalse;
    // Start is called before the first frame update
    void Start()
    {
        
        sprRenderer.sprite = icecreamFrames[0];
        audioSource = GetComponent<AudioSource>();
        if(audioSource == null){
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.volume = 0.5f;
        

    }


    private void OnMouseDown() 
    {
        
        // For example, clicks with sprIndex 1 to 4 show frames 1 to 4, leaving sprIndex at 5. The
        // next click shows frame 5, deactivates this object and enables the hood's collider. The
        // frame does not advance on that click, because isSetFalse is now true.
        if(sprIndex % eachFramesCount == 0){
            BoxCollider2D hoodCollider = hoodGo.GetComponent<BoxCollider2D>();
            if(!isSetFalse){
                
                isSetFalse = true;
                sprRenderer.sprite = icecreamFrames[sprIndex];
                this.gameObject.SetActive(false);
                hoodCollider.enabled = true;
                }
            else{
                
                isSetFalse = false;                                
                this.gameObject.SetActive(true);
                hoodCollider.enabled = false;

            }
            
          }

            // The sound and the frame advance happen only while isSetFalse is false. The sound
            // plays only when the AudioManager is not muted and a clip is set.
            if(!isSetFalse){
                if(!AudioManager.instance.mute){
                if(clip != null){
                    audioSource.PlayOneShot(clip);
                }
               }
                sprRenderer.sprite = icecreamFrames[sprIndex];
                 sprIndex++;
                
                // This wraps the index at 20 to match the array's initial size. After frame 19 it
                // becomes 0, which is again a multiple of 5.
                sprIndex %= 20;
            }




    }


    /// <summary>
    /// This returns the next frame index to show, not the frame currently displayed.
    /// </summary>
    public int getFrameIndex(){
        return sprIndex;
    }


   

}
