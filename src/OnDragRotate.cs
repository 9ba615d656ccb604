/*
 * A touch that begins on this object's collider rotates it about z by vertical dragging, but only
 * while OnTouchRotate.Instance.rotated is true and only within 20 degrees of the start angle. An
 * optional water particle system plays during the drag. resetWater makes Update turn the object
 * back to zero degrees.
 */
using UnityEngine;


[RequireComponent(typeof(Collider2D))]
public class OnDragRotate : MonoBehaviour
{

    public ParticleSystem waterSplash;

    public AudioClip clip;
    AudioSource audioSource;
    private Collider2D myCollider;
    private bool touchStarted;
    private bool resetWaterActive;
    private float startZ;
    /// <summary>
    /// speed is in degrees per second and is used only when turning back in the reset.
    /// </summary>
    private float minZ, maxZ, speed = 10f;

    void Start()
    {
        startZ = this.gameObject.transform.localEulerAngles.z;
        // The start angle is mapped into -180 to 180 like the dragged angle below, then 20 degrees
        // either side of it are allowed, so a start of 350 gives -30 and 10.
        if (startZ > 180){
            startZ -= 360;
        }
        // C# remainder keeps the sign, so a negative bound such as -30 stays negative.
        minZ = (startZ - 20) % 360;
        maxZ = (startZ + 20) % 360;
        resetWaterActive = false;
        touchStarted = false;
        myCollider = this.gameObject.GetComponent<Collider2D>();
        audioSource = this.gameObject.GetComponent<AudioSource>();
        if (waterSplash != null){
            waterSplash.Stop();
        }
    }

    void Update()
    {

        // Only the first touch is read; the reset block below runs whether or not there is a
        // touch.
        if (Input.touchCount > 0 && OnTouchRotate.Instance.rotated)
        {
            // A 100-pixel upward drag turns the object by 9 degrees.
            float degreesPerPixel = 0.09f;
            var touch = Input.GetTouch(0);
            var touchWorldCoordinates = Camera.main.ScreenToWorldPoint(touch.position);
            touchWorldCoordinates.z = 0;

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // The drag starts only when the collider found at the touch point is this one.
                    if (myCollider == Physics2D.OverlapPoint(touchWorldCoordinates) && !touchStarted)
                    {
                        touchStarted = true;
                        if(waterSplash != null){
                            waterSplash.Play();
                        }
                    }
                    break;
                case TouchPhase.Moved:
                    if (touchStarted){
                        Vector3 localRotation = this.gameObject.transform.localEulerAngles;
                        // With z at 350 and a 50-pixel drag, 354.5 becomes -5.5 before the bounds
                        // check.
                        float expectedRotation = (localRotation.z + degreesPerPixel * touch.deltaPosition.y) % 360;
                        if (expectedRotation > 180){
                            expectedRotation -= 360;
                        }
                        // The bounds are strict, and a move that would cross one is dropped whole
                        // rather than clamped.
                        if (expectedRotation < maxZ && expectedRotation > minZ){
                            localRotation.z += degreesPerPixel * touch.deltaPosition.y;
                            this.gameObject.transform.localEulerAngles = localRotation;
                        }        
                    }                 
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (touchStarted){
                        touchStarted = false;
                        if(waterSplash != null){
                            // The audio source is stopped only when a water splash is assigned.
                            waterSplash.Stop();
                            audioSource.Stop();
                        }
                    }
                break;
            }
        }

        // The turn is 10 degrees per second toward zero until within 3.5 degrees, then z snaps to
        // 0; from 20 degrees this takes about 1.65 seconds. The target is zero, not the start
        // angle.
        if (resetWaterActive)
        {
            Vector3 localRotation = this.gameObject.transform.localEulerAngles;
            if (localRotation.z > 180){
                localRotation.z -= 360;
            }
            if (localRotation.z > 3.5){
                this.gameObject.transform.Rotate(0, 0, -Time.deltaTime * speed);
            }else if (localRotation.z < -3.5){
                this.gameObject.transform.Rotate(0, 0, Time.deltaTime * speed);
            }else{
                this.gameObject.transform.localEulerAngles = new Vector3(localRotation.x, localRotation.y, 0);
                resetWaterActive = false;
            }
        }
    }

    public void resetWater()
    {
        resetWaterActive = true;
    }


    private void OnMouseDown()
    {
        // The clip plays only while the OnTouchRotate flag allows rotation.
        if (OnTouchRotate.Instance.rotated)
        {
            audioSource.PlayOneShot(clip);
        }
    }

}
