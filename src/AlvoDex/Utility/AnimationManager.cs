/*
 * Shows one of four door variants, each a pair of objects in DorObj. Start shows the door stored
 * in GameManager.AnimationState. DorClose stores a new random door there, shows it, starts the
 * closing animation and enables the mask image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AlvoDex.Game;

namespace AlvoDex.Utility {
    [DisallowMultipleComponent]
    public class AnimationManager : MonoBehaviour
    {
        public Animator DorAnime;
        public GameObject[] DorObj = new GameObject[8];
        public int Animenumber;
        public GameManager gamemanager;
        public GameObject MaskUi;
        public AudioClip clip;

        private void Awake()
        {
            gamemanager = GameManager.Instance;
        }

        private void Start()
        {
            DorSelect(gamemanager.AnimationState);
        }

        public void DorClose()
        {
            // Random.Range with ints excludes the upper bound, so door is 0, 1, 2 or 3.
            int door = Random.Range(0, 4);
            gamemanager.AnimationState = door;
            DorSelect(door);
            DorAnime.SetBool("Start", true);
            MaskUi.GetComponent<Image>().enabled = true;
        }
        public void DorSelect(int selectDor)
        {
            // Hides all eight objects, since i and 7 - i cover 0–3 and 7–4. Door n then shows
            // DorObj[n] and DorObj[n + 4], so door 2 shows 2 and 6; selectDor must be 0 to 3.
            for (var i = 0; i < 4; ++i)
            {
                DorObj[i].SetActive(false);
                DorObj[7 - i].SetActive(false);
            }
            
            DorObj[selectDor].SetActive(true);
            DorObj[selectDor + 4].SetActive(true);
        }

        public void PlayDoorSound() {
            // Plays only when GameManager's firstTimeDoorInt is nonzero and audio is not muted.
            if (gamemanager.firstTimeDoorInt != 0 && !AudioManager.instance.mute) {
                StartCoroutine(PlaySound());
            }
        }

        IEnumerator PlaySound() {
            
            // The pitch is raised on the shared SFX source and put back once the clip has played;
            // at pitch 3 that is a third of clip.length.
            AudioManager.instance.SFXAudioSource().pitch = 3.0f;
            AudioManager.instance.SFXAudioSource().PlayOneShot(clip);
            yield return new WaitForSeconds(clip.length / 3.0f);
            AudioManager.instance.SFXAudioSource().pitch = 1.0f;
        }
    }
}
