/*
 * Plain data holders with public int and string fields and no behaviour of their own.
 */
using UnityEngine;

namespace AlvoDex.Utility {
    public class FirstData
    {
        public int force_update;

        public int betta_version;

        public int is_banned;

        public int is_payment;

        public int in_game;

    }

    public class SecondData
    {

        public int status_code;

        public string status_msg;
    }

    public class ThirdData
    {

        public int status_code;

        public string status_msg;

        public string token;
    }

    public class FourthData
    {

        public int just_payed;

        public int package;
    }
}
