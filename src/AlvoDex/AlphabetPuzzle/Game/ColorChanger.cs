/*
 * Fades the sprite's material color back and forth between startColor and finishColor each frame,
 * with speed setting the pace.
 */
using UnityEngine;

namespace AlvoDex.AlphabetPuzzle.Game
{
    [DisallowMultipleComponent]
    public class ColorChanger : MonoBehaviour
    {
        [Header("Settings")]
        public Color startColor = Color.red;
        public Color finishColor = Color.black;

        [Range(1f, 10f)]
        public float speed=1;

        private SpriteRenderer spRenderer;


        void Start()
        {
            spRenderer = gameObject.GetComponent<SpriteRenderer>();
            if (spRenderer==null)spRenderer = gameObject.AddComponent<SpriteRenderer>();
        }

        void Update()
        {
            // PingPong bounces time times speed between 0 and 1; at speed 1, time 1.5 gives 0.5,
            // halfway back.
            var lerp = Mathf.PingPong(Time.time * speed, 1);
            spRenderer.material.color = Color.Lerp(startColor, finishColor, lerp);
        }
    }
}
