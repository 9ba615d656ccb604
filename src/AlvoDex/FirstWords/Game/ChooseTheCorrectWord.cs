using System;
using AlvoDex.Utility;
using UnityEngine;

namespace AlvoDex.FirstWords.Game
{
    /// <summary>
    /// An act-3 card. A tap on the card whose picture was named wins the round; any other card
    /// gives the wrong sound.
    /// </summary>
    [DisallowMultipleComponent]
    public class ChooseTheCorrectWord : MonoBehaviour
    {
        public bool isTheCorrectOne;
        public Sprite theCorrectPicture;

        void OnMouseDown()
        {
            if (isTheCorrectOne)
            {
                FirstWordsManager manager = FirstWordsManager.Instance;
                manager.WinAct3(new int[] { manager.counterAct3, Array.IndexOf(manager.CardLeveles3, gameObject) });
            }
            else
            {
                AudioManager.instance.PlayWrong();
            }
        }
    }
}
