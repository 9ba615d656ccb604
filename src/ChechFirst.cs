using AlvoDex.Game;
using AlvoDex.Utility;
using UnityEngine;

/// <summary>
/// On the map's shop object: as a paid term opens, the doors close over the map and the first
/// visit is over, so the map intro does not play again.
/// </summary>
[RequireComponent(typeof(AnimationManager))]
public class ChechFirst : MonoBehaviour
{
    public void CloseDorShow()
    {
        GetComponent<AnimationManager>().DorClose();
        GameManager.Instance.isFirstTime = false;
    }
}
