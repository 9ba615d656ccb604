/*
 * A serializable pair of strings holding phone numbers and tokens, with an empty constructor and
 * one that fills both.
 */
using System;

namespace AlvoDex.Utility
{
    [Serializable]
    public class Phonnumberclass
    {
        public string _tokens { get; set; }
        public string _phhonnumbers { get; set; }

        public Phonnumberclass()
        {
            
        }
        public Phonnumberclass(string phonNumbers, string tokens)
        {
            _tokens = tokens;
            _phhonnumbers = phonNumbers;
        }
    }
}
