/*
 * On click, plays the shared correct-answer sound unless muted and spawns a copy of myParticle as
 * a child of this object at the clicked point.
 */
using AlvoDex.Utility;
using UnityEngine;

namespace AlvoDex.Game
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Collider2D))]
    public class ShowParticleOnClick : MonoBehaviour
    {
        public ParticleSystem myParticle;
        public Canvas myCanvas;

        void OnMouseDown()
        {
            showParticle();
        }
        void showParticle()
        {
            if(!AudioManager.instance.mute)
            {
                AudioManager.instance.PlayCorrectSFX();
            }
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z=0;
            Vector3 worldPosition =  Camera.main.ScreenToWorldPoint(mousePosition);
            ParticleSystem newParticle = Instantiate(myParticle);
            newParticle.transform.SetParent(transform);
            newParticle.transform.localScale = new Vector3(1,1,1);
            // The click's offset from this object's position is applied as a local position, which
            // matches the click when this object is unscaled and unrotated.
            float xOffset = worldPosition.x - transform.position.x;
            float yOffset = worldPosition.y - transform.position.y;
            newParticle.transform.localPosition = new Vector3(xOffset,yOffset,0);
        }
    }
}
