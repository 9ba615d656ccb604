/*
 * Activates activateThis at start and again on each click; with no object set, nothing happens.
 */
using UnityEngine;

namespace AlvoDex.TruckPuzzles
{
    [DisallowMultipleComponent]
    public class OnClickActivate : MonoBehaviour
    {

        public GameObject activateThis;
        void Start()
        {
            if(activateThis != null)
            {
                activateThis.SetActive(true);
            }
        }
        /// <summary>
        /// Start has already activated it, so a click matters only if something has since turned it
        /// off.
        /// </summary>
        void OnMouseDown()
        {
            if (activateThis != null)
            {
                activateThis.SetActive(true);
            }
        }
    }
}
