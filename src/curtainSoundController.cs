/*
 * Plays the curtain open and close clips at the volume of the AudioManager's sound effects source.
 */
using AlvoDex.Utility;
using UnityEngine;

public class curtainSoundController : MonoBehaviour
{

    public AudioSource audioSource1;
    
    public AudioClip openCurtain;
    public AudioClip closeCurtain;
 public void playOpenSound()
        {
            // The volume is copied at each call, so a change to the sound effects volume takes
            // effect on the next sound.
            audioSource1.volume = AudioManager.instance.SFXAudioSource().volume;
            // A pitch of 2 plays the clip at double speed, one octave higher.
            audioSource1.pitch = 2;
            audioSource1.PlayOneShot(openCurtain);
        }
     public void playCloseSound()
        {
            audioSource1.volume = AudioManager.instance.SFXAudioSource().volume;
            audioSource1.pitch = 2;
            audioSource1.PlayOneShot(closeCurtain);
        }


}
