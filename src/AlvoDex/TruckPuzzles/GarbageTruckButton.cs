using UnityEngine;

namespace AlvoDex.TruckPuzzles
{
    /// <summary>
    /// The garbage truck's lift buttons. The red one lifts and empties the bin on the lift while
    /// the truck waits for red; the green one brings it down while the truck waits for green.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Collider2D))]
    public class GarbageTruckButton : MonoBehaviour
    {
        public GarbageTruckManager garbageTruckManager;
        public bool isRedButton;

        void OnMouseDown()
        {
            if (isRedButton && garbageTruckManager.emptyingState == GarbageTruckManager.emptyBinTypes.WaitForRed)
            {
                garbageTruckManager.setEmptyingState(GarbageTruckManager.emptyBinTypes.GoingUp);
            }
            else if (!isRedButton && garbageTruckManager.emptyingState == GarbageTruckManager.emptyBinTypes.WaitForGreen)
            {
                garbageTruckManager.setEmptyingState(GarbageTruckManager.emptyBinTypes.GoingDown);
            }
        }
    }
}
