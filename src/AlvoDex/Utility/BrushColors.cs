/*
 * A clickable colour swatch: clicking it moves the shared brush onto the swatch and makes its
 * colour TurkeyManager's chosen colour.
 */
using UnityEngine;
using AlvoDex.AnimalFarm.Game;


namespace AlvoDex.Utility {
    [DisallowMultipleComponent]
    public class BrushColors : MonoBehaviour
    {
        public Colors colors;
        public GameObject brush;
        private static BrushColors instance;
        public static BrushColors Instance {
            get {
                return instance;
            }
        }
        void Start()
        {
            // Every swatch resets the choice to Red in Start; Instance ends up pointing to
            // whichever swatch ran Start last.
            instance = this;
                TurkeyManager.Instance.choosenColor = Colors.Red;
        }

        private void OnMouseDown()
        {
            brush.transform.position = gameObject.transform.position;
            TurkeyManager.Instance.choosenColor = colors;
        }
    }
}
