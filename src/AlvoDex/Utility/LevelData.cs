/*
 * Holds four integers as a plain serializable value, read and written through the Term1 to Term4
 * properties, which store and return each value unchanged.
 */
using System;
using UnityEngine;

namespace AlvoDex.Utility
{
    [Serializable]
    public class LevelData
    {
        private int _term1;
        private int _term2;
        private int _term3;
        private int _term4;

        #region Setter-Getter

        public int Term1
        {
            get { return _term1; }
            set { _term1 = value; }
        }
        public int Term2
        {
            get { return _term2; }
            set { _term2 = value; }
        }
        public int Term3
        {
            get { return _term3; }
            set { _term3 = value; }
        }
        public int Term4
        {
            get { return _term4; }
            set { _term4 = value; }
        }
        #endregion
        /// <summary>
        /// Leaves all four terms at zero.
        /// </summary>
        public LevelData()
        {

        }
        /// <summary>
        /// Assigns through the properties, so LevelData(1, 2, 3, 4) gives Term1 = 1 through Term4 =
        /// 4.
        /// </summary>
        public LevelData(int term1 , int term2 , int term3 , int term4)
        {
            Term1 = term1;
            Term2 = term2;
            Term3 = term3;
            Term4 = term4;

        }

    }
}
