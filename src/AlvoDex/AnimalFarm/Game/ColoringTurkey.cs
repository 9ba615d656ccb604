/*
 * Lets a turkey part be colored by clicking it. A click compares this part's color with the color
 * currently chosen in TurkeyManager. A match shows the colored overlay, plays the correct sound
 * and turns the collider off; a mismatch plays the wrong sound.
 */
using UnityEngine;
using AlvoDex.Utility;

namespace AlvoDex.AnimalFarm.Game
{
    [DisallowMultipleComponent]
    public class ColoringTurkey : MonoBehaviour
    {
        /// <summary>
        /// The color this part accepts; colorMatch compares it with the chosen color.
        /// </summary>
        public Colors color;
        public GameObject coloredObject;
        private Collider2D m_Collider;
        [HideInInspector]
        public bool colored = false; // Checks if the animal is colored
        /// <summary>
        /// Not set anywhere in this class.
        /// </summary>
        [HideInInspector]
        public bool hasCounted = false; // was colored turkey counted

        void Start()
        {
            m_Collider = GetComponent<Collider2D>();
            colored = false;
            // The overlay starts hidden so the part looks uncolored until a correct click.
            if (coloredObject != null && coloredObject.activeSelf)
            {
                coloredObject.SetActive(false);
            }
        }

        void OnMouseDown()
        {
            if (colorMatch())
            {
                colored = true;
                if (AudioManager.instance != null)
                {
                    AudioManager.instance.PlayCorrectSFX();
                }
                coloredObject.SetActive(true);
                // Turning the collider off stops further clicks, so a colored part stays colored.
                m_Collider.enabled = false;
            }
            else
            {
                // A wrong color leaves the collider on, so the player can try again.
                colored = false;
                if (AudioManager.instance != null)
                {
                    AudioManager.instance.PlayWrongSFX();
                }

            }
        }

        // Check if the color of the object matches
        bool colorMatch()
        {
            if (color == TurkeyManager.Instance.choosenColor)
            {
                return true;
            }
            return false;
        }
    }
}
