/*
 * Each click on this object alternates between playing the clip through the audio manager and
 * stopping all audio, starting with play.
 */
using UnityEngine;
using AlvoDex.Utility;

namespace AlvoDex.TruckPuzzles
{
    [DisallowMultipleComponent]
    public class OnClickPlay : MonoBehaviour
    {
        public AudioClip clip;
        private bool play;

        // Use this for initialization
        void Start () 
        {
            play = true;
        }

        void OnMouseDown()
        {
            // Starts true, so the first click sets it false and plays.
            play = !play;
            PlayMusic();
        }

        private void PlayMusic()
        {
            if (!play)
            {
                AudioManager.instance.PlaySFXClip(clip, play);
            }
            else
            {
                AudioManager.instance.StopAll(true);
            }
        }
    }
}
