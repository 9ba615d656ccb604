/*
 * Holds a list of country names and a UI Dropdown, and empties the dropdown's options once when
 * the component starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    public class DropDownController : MonoBehaviour
    {
        public List<string> countryNames = new List<string>();
        public Dropdown dropdown;

        void Start()
        {
            dropdown.ClearOptions();
        }

        void Update()
        {
        }
    }
}
