using UnityEngine;
using System.Collections;
using AlvoDex.Utility;

namespace AlvoDex.TruckPuzzles
{
    /// <summary>
    /// Drives the ice-cream scene's shop and ice-cream-maker views, the trash cards and the
    /// idle-time hints for both the shop and the truck parts.
    /// </summary>
    [DisallowMultipleComponent]
    public class IcecreamManager : ManagersParent
    {
        [Header("UI Objects")]
        public GameObject mainCamera;                           //مربوط به کارت داخل شاپ
        public GameObject Camera2;                              //مربوط به کارت داخل بستنی‌ساز

        [Header("Game Object Refrences")]
        public GameObject[] Icecreams;							//دو بستنی‌ای که درون ماشین پلی می شوند
        public GameObject[] tableIcecreams;                     //دو بستنی مشترک بین بستنی ساز داخل شاپ و کارت بستنی ساز
        public GameObject[] trashes;							//دوعدد خرتوخرت
        public GameObject Rabbit;								//خرگوش
		[Header("Between BlackArea")]
		public GameObject blackArea;							//ماسک بین دو ری اکت

		/// <summary>
		/// Set by GoToTrash: 1 shows the first ice cream in the truck, 2 the second; any other
		/// value leaves both as they were.
		/// </summary>
		[HideInInspector]
        public int whichIcecream;
        public AudioClip[] dialogues;							//دیالوگ های بازی
        private bool backToShop;
        
        [Header("For User Help")]
        public GameObject onTablePinkIcecream;                  //بستنی پشت میزی صورتی
        public GameObject[] icecreamTruckParts;                 //قطعات ماشین بستنی 
        public GameObject[] icecreamTruckCorrects;              //مکان‌های قطعات 
        /// <summary>
        /// Seconds since scene start after which the cake and ice-cream hint turns on, but only
        /// while no trash card has been used yet.
        /// </summary>
        private float cakeIcecreamHelpTime = 24f;               //زمان توقف بازیکن برای نمایش توضیح کیک و بستنی
        [HideInInspector] public Vector3 icecreamPosition;      //مکان بستنی صورتی
        [HideInInspector] public Vector3[] icecreamTruckPartsPostions;      //مکان قطعاتی که باید راهنمایی شوند
        [HideInInspector] public Vector3[] icecreamTruckCorrectPositions;   //مکان‌های قطعات اصلی 
        [HideInInspector] public int toHelpIndex;               //از چه قسمت بازی کمک گرفته شود
        [HideInInspector] public bool enableHelpUser;           //آیا فرا خوانی فعال است
        [HideInInspector] public bool helpUserInFactory;        //آیا فرا خوانی در کارگاه ماشین و این چیزهاست
        private float lastTrashTime;                            //آخرین زمان کارت های سطل زباله
        private float firstTrashSetTime;                        //اولین زمان کارت های سطل زباله
        private float lastFactorySetTime;                       //آخرین زمان بازی در کارگاه
        /// <summary>
        /// Recounted from zero each frame in checkForHelpingSystem.
        /// </summary>
        private int hasSetCount;                                //تعداد قطعاتی که در جای خودش هستند
        /// <summary>
        /// Highest locked count seen so far; it only grows, so a new lock is what resets the
        /// factory idle timer.
        /// </summary>
        private int lastSetCount;                               //تعداد قطعاتی که در جای خودشان نیستند
        [HideInInspector] public bool enableHelpForRabbit;      //کمک برای خرگوش فعال است یا نه؟
        private bool rabbitHelpActivated;                       //کمک خرگوش فعال شده است یا نه؟

        /// <summary>
        /// Camera2 is hidden here, before any Start runs, so the scene always opens on the main
        /// view.
        /// </summary>
        void Awake()
        {
            if (Camera2 != null)
            {
                Camera2.SetActive(false);
            }
            icecreamTruckPartsPostions = new Vector3[icecreamTruckParts.Length];
            icecreamTruckCorrectPositions = new Vector3[icecreamTruckParts.Length];
            // Must run before checkForHelpingSystem first runs; it fills
            // icecreamTruckCorrectPositions.
            SetPositionsForHelpingSystem();
        }

        void Start () 
        {
            toHelpIndex = 0;
            enableHelpUser = false;
            helpUserInFactory = false;
            firstTrashSetTime = Time.time;
            lastTrashTime = firstTrashSetTime;
            lastFactorySetTime = Time.time;
            hasSetCount = 0;
            lastSetCount = 0;
            // Ice cream bites stay off until TrashHelper has switched views and played its
            // dialogue.
            setIcecreamsColliderEnabled(false);
        }

        void Update () 
        {
            //این بخش مربوط به نمایش کارت داخل شاپ می‌باشد
            if (trashes != null)
            {
                foreach (var trash in trashes)
                {
                    var trashDrag = trash.GetComponent<TruckDrag>();
                    // hasCounted makes each locked trash card trigger the return to the shop only
                    // once.
                    if (trashDrag.locked == true && trashDrag.hasCounted == false)
                    {
                        backToShop = true;
                        trashDrag.hasCounted = true;
                    }
                }
            }
            // The flag is cleared after one call, so several trash cards locking in the same frame
            // start only one ShopHelper.
            if (backToShop == true)
            {
                BackToShop();
                backToShop = false;
            }
            // این بخش مربوط به راهنمایی خرگوش می باشد
			if (enableHelpForRabbit == true && rabbitHelpActivated == false)
            {
                rabbitHelpActivated = true;
                // Keeps the rabbit hint on for 3.5 seconds, then clears both flags so a later
                // request can start it again.
                StartCoroutine(disableRabbitHelp(true));
            }
            checkForHelpingSystem();                                    // این بخش مربوط به سیستم راهنمایی بازیکن می باشد
        }

		public IEnumerator disableRabbitHelp(bool wait)
        {
            if (wait == true)
            {
                yield return new WaitForSeconds(3.5f);
            }
            enableHelpForRabbit = false;
            rabbitHelpActivated = false;
        }

        /// <summary>
        /// Sets the hint flags each frame: the cake/ice-cream hint and, after startHelpTime seconds
        /// with no new part locked, a hint for the first unlocked truck part.
        /// </summary>
        private void checkForHelpingSystem()
        {
            // Equality holds only until GoToTrash first changes lastTrashTime, so this hint can
            // never turn on once a trash card has been used.
            if (lastTrashTime == firstTrashSetTime && Time.time - lastTrashTime > cakeIcecreamHelpTime)
            {
                enableHelpUser = true;
            }
            hasSetCount = 0;
            for (int i = 0; i < icecreamTruckParts.Length; i++)
            {
                if(icecreamTruckParts[i].GetComponent<TruckDrag>().locked == true)
                {
                    hasSetCount += 1;
                }
            }
            if (lastSetCount < hasSetCount)
            {
                helpUserInFactory = false;
                lastSetCount = hasSetCount;
                lastFactorySetTime = Time.time;
            }
            // toHelpIndex becomes the lowest-index unlocked part; if every part is locked it keeps
            // its last value.
            for (int i = 0; i < icecreamTruckParts.Length; i++)
            {
                if (icecreamTruckParts[i].GetComponent<TruckDrag>().locked == false)
                {
                    toHelpIndex = i;
                    break;
                }
            }
            // Example: with startHelpTime 10, the last lock at 5 s and the time now 15.2 s, the
            // hint turns on; it stays on until the next lock.
            if (Time.time - lastFactorySetTime >= startHelpTime && hasSetCount != icecreamTruckParts.Length)
            {
                icecreamTruckPartsPostions[toHelpIndex] = icecreamTruckParts[toHelpIndex].transform.position;
                helpUserInFactory = true;
            }
        }

        public void GoToTrash(int icecreamNumber)
        {
            // Moving lastTrashTime away from firstTrashSetTime permanently stops the
            // cake/ice-cream hint.
            lastTrashTime = Time.time;
            enableHelpUser = false;
            whichIcecream = icecreamNumber;
            setIcecreamsColliderEnabled(false);
            StartCoroutine(TrashHelper());
        }

        IEnumerator TrashHelper()
        {
            // "Off" false fades the mask in; the 1.1 s wait lets it cover the screen before the
            // cameras swap.
            blackArea.GetComponent<Animator>().SetBool("Off", false);
            yield return new WaitForSeconds(1.1f);
            AudioManager.instance.resetAllAudio(false);
            mainCamera.SetActive(false);
            Camera2.SetActive(true);

            if (whichIcecream == 1)
            {
                Icecreams[0].SetActive(true);
                Icecreams[1].SetActive(false);
                resetIcecrem(Icecreams[0]);
            }
            else if (whichIcecream == 2)
            {
                Icecreams[1].SetActive(true);
                Icecreams[0].SetActive(false);
                resetIcecrem(Icecreams[1]);
            }
            blackArea.GetComponent<Animator>().SetBool("Off", true);
            yield return new WaitForSeconds(0.5f);
            // Colliders are enabled only after the dialogue finishes, so the child can't bite
            // during it.
            yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[0]));
            setIcecreamsColliderEnabled(true);
        }

        private void setIcecreamsColliderEnabled(bool setToActive)
        {
            Icecreams[0].GetComponent<Collider2D>().enabled = setToActive;
            Icecreams[0].GetComponent<IcecreamBites>().enabled = setToActive;
            Icecreams[1].GetComponent<Collider2D>().enabled = setToActive;
            Icecreams[1].GetComponent<IcecreamBites>().enabled = setToActive;
        }

        private void setTableIcecreamsColliderEnabled(bool setToActive)
        {
            tableIcecreams[0].GetComponent<Collider2D>().enabled = setToActive;
            tableIcecreams[1].GetComponent<Collider2D>().enabled = setToActive;
        }

        void BackToShop()
        {
            StartCoroutine(ShopHelper());
        }

        IEnumerator ShopHelper()
        {
            // The table ice creams turn back on before the mask covers the screen and the view
            // returns to the shop.
            setTableIcecreamsColliderEnabled(true);
            yield return new WaitForSeconds(1.2f);
            AudioManager.instance.resetAllAudio(false);
            yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[1]));
            blackArea.GetComponent<Animator>().SetBool("Off", false);
            yield return new WaitForSeconds(1.1f);
            Camera2.SetActive(false);
            mainCamera.SetActive(true);
            blackArea.GetComponent<Animator>().SetBool("Off", true);
        }

        void resetIcecrem(GameObject icecream)
        {
            icecream.GetComponent<IcecreamBites>().resetIcecreamBites();
        }

        private void SetPositionsForHelpingSystem()
        {
            if (onTablePinkIcecream != null)
            {
                icecreamPosition = onTablePinkIcecream.transform.position;
            }
            else
            {
                Debug.LogError("Please set Pink Icecream on IcecreamManager");
            }
            for (int i = 0; i < icecreamTruckParts.Length; i++)
            {
                icecreamTruckCorrectPositions[i] = icecreamTruckCorrects[i].transform.position;
            }
        }
    }
}
