using UnityEngine;

namespace AlvoDex.Game
{
    /// <summary>
    /// The map's sun. WordMove skips what it is playing before starting Sun_Start_Fade afresh.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Animator))]
    public class SunScript : MonoBehaviour
    {
        public void SkipAnimation()
        {
            GetComponent<Animator>().Rebind();
        }
    }
}
