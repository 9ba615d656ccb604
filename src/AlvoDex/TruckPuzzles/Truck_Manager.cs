/*
 * Runs a truck-building puzzle: each frame it counts pieces the player has newly locked, parents
 * them to the truck, and at set counts drops the scroll and reveals more wood pieces. When every
 * piece is counted, Act2 plays dialogs and swaps the factory view for act1 behind the black area;
 * for the ice cream truck it also enables the IcecreamManager object and timed help sounds. An
 * idle check sets helpUserInFactory and toHelpIndex for the first unplaced piece, and the fire
 * truck returns to the home scene once the water reports the fire ended.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SceneManagement;

using AlvoDex.Utility;

namespace AlvoDex.TruckPuzzles 
{
	[DisallowMultipleComponent]
	public class Truck_Manager :ManagersParent 
	{
		public const float START_WAIT = 1.5f;

		[Header("UI Objects")]
		public GameObject factory;						//ری اکت کارگاهی
		public GameObject act1;							//ری اکت قبل اجرای ماشین
		public GameObject Scroll;						//تومار

		#region Truck Whole Restructured
		public GameObject truck;						//ماشین که همه بخش‌ها با هم در شرایط جدید
		public GameObject truckBody;					//ماشین به همراه همه اجزا
		public GameObject truckWood;					//چوب ماشین
		#endregion

		public GameObject animTruck;					//ماشین در حال اجرا
        public GameObject engine;
        public GameObject waterGO;
        public GameObject fireTruckWhole;
        public GameObject myIcecreamManager;            //کلاس بستنی‌ساز برای بخش بستنی
        public GameObject[] tableIcecreams;             //بستنی‌ها برای بخش بستنی

        [Header("Game Object Refrences")]
		public GameObject[] woodPieces;					//تومار			
		public GameObject[] truckPieces;				//قطعات ماشین
		/// <summary>
		/// Cumulative locked-piece counts that open each next stage; four entries are read, and
		/// each value is also how many woodPieces are shown from index 0.
		/// </summary>
		public int[] partcount;							//تعداد بخش های ماشین که باید یک به یک باز شود
		/// <summary>
		/// Each stage lowers the scroll by this amount from where the previous drop left it.
		/// </summary>
		public float scrollHeight;						//مقدار فاصله از ماشین برای قرار گیری تومار
		public GameObject[] limbers;                    //خروجی های دانکی
		public Transform[] limberRightPlaces;           //کارت‌ها باید به کدام مکان ها متصل شوند
		public GameObject resetButton;                  //ریست بازی
		public GameObject _base;                        //پایه کارت‌ها
        
		[Header("Sound Clips")]							
		public AudioClip[] dialogues;					//دیالوگ های بازی

		[Header("Between BlackArea")]
		public GameObject blackArea;					//ماسک بین دو ری اکت

		[Header("Home Scene Name")]
		public string homeSceneName;					//صحنه خانه

		[Header("SoundEffects")]
		public AudioClip mainMusic;
		public AudioSource ASource;
		public AudioClip rollerSfx;
        public AudioClip fireTruckSound;                //صدای ماشین در تهیه در هنگام ماشین آتشنشانی

		/// <summary>
		/// The lerp parameter is timer times this, so a drop finishes in 1 / lerpVelocity seconds,
		/// e.g. 0.5 s at 2.
		/// </summary>
		[Range(2f,5f)]		
		public float lerpVelocity = 2f;                 //سرعت اجرای بخش‌های ماشین

		/// <summary>
		/// Locked pieces plus one per stage already opened, which is why later stage thresholds add
		/// 1, 2 and 3.
		/// </summary>
		private int partCounter;                        //چند تای درست قرار گرفته
		/// <summary>
		/// Reset to zero on reaching truckPieces.Length; pieces are counted once each, so Act2
		/// starts only once.
		/// </summary>
		private int totalCount;                         //همه ماشین شده یا نه؟

        private Vector3 scrollPositon;                  //مکان واقعی تومار
        private bool moveScroll;                        //تومار باید حرکت کند یا خیر
        private float timer;
		private bool nextPhase;

        /// <summary>
        /// float.MaxValue keeps playCakeSound's elapsed-time checks false until Act2 stores the
        /// real start time.
        /// </summary>
        private float timerForCakeIceHelpSound = float.MaxValue;        //شمردن برای پخش صدای راهنما کیک و بستنی
        [HideInInspector] public Vector3[] fireTruckPartsPostions;      //مکان قطعاتی که باید راهنمایی شوند در آتش نشانی
        [HideInInspector] public Vector3[] fireTruckCorrectPositions;   //مکان قطعات اصلی
        private float lastFactorySetTime;                               //آخرین زمان باز شدن قطعه جدید در ماشین
        private int hasSetCount;                                        //تعداد قطعاتی که در جای خودشان قرار گرفتند
        private int lastSetCount;                                       //تعداد قطعاتی که بازیکن در جایشان قرار داده
        [HideInInspector] public bool helpUserInFactory;                //در کارگاه باید کمک شود یا خیر؟
        [HideInInspector] public int toHelpIndex;                       //کدام قطعه باید راهنمایی شود
        private bool fireEnd;                                           //پایان ماشین آتش نشانی

        void Awake()
        {
            // Fixed size 23: woodPieces and truckPieces must have at most 23 entries, or filling
            // these arrays or indexing by toHelpIndex goes out of range.
            fireTruckPartsPostions = new Vector3[23];
            fireTruckCorrectPositions = new Vector3[23];
            lastFactorySetTime = Time.time;
            hasSetCount = 0;
            lastSetCount = 0;
            helpUserInFactory = false;
            toHelpIndex = 0;
			if(factory != null)
			{
				factory.SetActive(true);
            }
			if(act1 != null)
			{
				act1.SetActive(false);
			}
			if(woodPieces != null && woodPieces.Length != 0)
			{
				foreach (var piece in woodPieces) 
				{
					piece.SetActive(false);
				}
			}
			if(animTruck != null)
			{
				animTruck.SetActive(false);
			}
			if(blackArea != null)
			{
				blackArea.SetActive(false);
			}
			if(resetButton != null)
			{
				resetButton.SetActive(false);
			}
        }
		
		
		// Use this for initialization
		void Start () 
		{
            SetPositionsForHelpingSystem();
			SettingScript.Instance.Reset();

			if(AudioManager.instance.mute == false && mainMusic != null)
			{
				AudioManager.instance.resetAllAudio(true);
				AudioManager.instance.PlayBackgroundMusic(mainMusic);
			}

			scrollPositon = Scroll.transform.position;

            if(truckKind == TruckKind.IcecreamTruck)
            {
                setIcecreamColliders(false);
            }
			StartCoroutine(FactoryHelper());
			ChangeVolumeSetting(false);
		}

		/// <summary>
		/// Opens the first stage with the roller sound, a scroll drop and the first partcount[0]
		/// wood pieces, then awaits the intro dialogs for the truck kind in order.
		/// </summary>
		IEnumerator FactoryHelper()
        {
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(PlaySFX());
			yield return new WaitForSeconds(0.5f);
			moveScroll = true;
			for (int i = 0; i < partcount[0]; i++)
			{
				woodPieces[i].SetActive(true);
			}
            if(truckKind == TruckKind.FireTruck)
            {
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[0]));
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[1]));
            }
            if(truckKind == TruckKind.IcecreamTruck)
            {
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[0]));
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[2]));
            }
		}
		
		// Update is called once per frame
		void Update () 
		{
			// hasCounted makes each locked piece count once; reparenting to truck lets it hide
			// with the truck in Act2.
			foreach (var truckPiece in truckPieces)
			{
				TruckDrag pieceDrag = truckPiece.GetComponent<TruckDrag>();
				if (pieceDrag.locked == true && pieceDrag.hasCounted == false)
				{
					partCounter += 1;
					totalCount += 1;
					pieceDrag.hasCounted = true;
					truckPiece.transform.SetParent(truck.transform);
				}
			}
			
			// Each stage match bumps partCounter so that stage cannot fire again. With partcount
			// {4, 9, 15, 20}: the fourth locked piece makes partCounter 4, opens a stage and
			// becomes 5; the ninth piece then gives 10, matching partcount[1] + 1.
			for (int i = 0; i < partcount.Length; i++) 
			{
				if(partCounter == partcount[0])
				{
					moveScroll = true;
					StartCoroutine(PlaySFX());
					partCounter += 1;
					for (int j = 0; j < partcount[1]; j++)
					{
						woodPieces[j].SetActive(true);
					}
				}
				if(partCounter == partcount[1] + 1)
				{
					moveScroll = true;
					StartCoroutine(PlaySFX());
					partCounter += 1;
					for (int j = 0; j < partcount[2]; j++)
					{
						woodPieces[j].SetActive(true);
					}
				}
				if(partCounter == partcount[2] + 2)
				{
					moveScroll = true;
					StartCoroutine(PlaySFX());
					partCounter += 1;
					for (int j = 0; j < partcount[3]; j++)
					{
						woodPieces[j].SetActive(true);
					}
				}
				if(partCounter == partcount[3] + 3)
				{
					moveScroll = true;
					StartCoroutine(PlaySFX());
					partCounter += 1;
					// The last stage shows as many wood pieces as there are truckPieces, so
					// woodPieces needs at least that many entries.
					for (int j = 0; j < truckPieces.Length; j++)
					{
						woodPieces[j].SetActive(true);
					}
				}
			}
			
			// Lerp clamps its parameter at 1, so the position equals the target exactly once timer
			// * lerpVelocity reaches 1, ending the move.
			if(moveScroll == true)
			{
				timer += Time.deltaTime;
				Vector3 scrollTarget = new Vector3(scrollPositon.x, scrollPositon.y - scrollHeight, scrollPositon.z);
				Scroll.transform.position = Vector3.Lerp(scrollPositon, scrollTarget, timer * lerpVelocity);
				if(Scroll.transform.position == scrollTarget)
				{
					timer = 0;
					scrollPositon = scrollTarget;
					moveScroll = false;
				}
			}
			
			if(totalCount == truckPieces.Length)
			{
				nextPhase = true;
				totalCount = 0;
			}
			
			if(nextPhase == true)
			{
				StartCoroutine(Act2());
				nextPhase = false;
			}

            CheckForHelpingSystem();

            if(truckKind == TruckKind.FireTruck)
            {
                // A TruckEnd is started each frame; fireEnd is set before its first yield, so the
                // end sequence begins only once.
                if(fireEnd == false)
                {
                    StartCoroutine(TruckEnd());
                }
            }
        }

        /// <summary>
        /// Returns at once while fireEnded is false. Otherwise plays the closing dialog, drives the
        /// truck off, waits 3 s, restores the volume setting and loads the home scene.
        /// </summary>
        IEnumerator TruckEnd()
        {
            if (waterGO.GetComponent<ParticleCollision>().fireEnded() == true)
            {
                fireEnd = true;
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[7]));
                engine.GetComponent<EngineOnScript>().trucktorGoHome();
                fireTruckWhole.GetComponent<Animator>().SetTrigger("Exit");
                AudioManager.instance.PlaySFXClip(fireTruckSound, false);
                yield return new WaitForSeconds(3f);
                ChangeVolumeSetting(true);
                SceneManager.LoadScene(homeSceneName);
            }
        }

        /// <summary>
        /// Any rise in the locked count clears the help flag and restarts the idle clock.
        /// toHelpIndex becomes the first unlocked piece; after startHelpTime with pieces still
        /// unplaced, its current position is stored and help is raised. When all are locked
        /// toHelpIndex keeps its last value.
        /// </summary>
        private void CheckForHelpingSystem()
        {
            hasSetCount = 0;
            for (int i = 0; i < truckPieces.Length; i++)
            {
                if (truckPieces[i].GetComponent<TruckDrag>().locked == true)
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
            for (int i = 0; i < truckPieces.Length; i++)
            {
                if (truckPieces[i].GetComponent<TruckDrag>().locked == false)
                {
                    toHelpIndex = i;
                    break;
                }
            }
            if (Time.time - lastFactorySetTime >= startHelpTime && hasSetCount != truckPieces.Length)
            {
                fireTruckPartsPostions[toHelpIndex] = truckPieces[toHelpIndex].transform.position;
                helpUserInFactory = true;
            }
        }

        /// <summary>
        /// Started alongside Act2's last dialog: after 12 s, and again 0.5 s later, it plays help
        /// dialogs 5 and 6 only while the IcecreamManager's Camera2 is inactive, disabling the
        /// table ice creams during each.
        /// </summary>
        private IEnumerator playCakeSound()
        {
            yield return new WaitForSeconds(12f);
            if(Time.time - timerForCakeIceHelpSound >= 10f)
            {
                if(myIcecreamManager.GetComponent<IcecreamManager>().Camera2.activeSelf == false)
                {
                    setIcecreamColliders(false);
                    yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[5]));
                    setIcecreamColliders(true);
                }
            }
            yield return new WaitForSeconds(0.5f);
            if (Time.time - timerForCakeIceHelpSound >= 10f)
            {
                if (myIcecreamManager.GetComponent<IcecreamManager>().Camera2.activeSelf == false)
                {
                    setIcecreamColliders(false);
                    yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[6]));
                    setIcecreamColliders(true);
                }
            }
        }

        private void setIcecreamColliders(bool isActive)
        {
            tableIcecreams[0].GetComponent<Collider2D>().enabled = isActive;
            tableIcecreams[1].GetComponent<Collider2D>().enabled = isActive;
        }
		
		/// <summary>
		/// AudioSource.Stop also ends one-shots on this source, so the roller sound lasts at most
		/// one second.
		/// </summary>
		IEnumerator PlaySFX()
		{
			ASource.PlayOneShot(rollerSfx);
			yield return new WaitForSeconds(1f);
			ASource.Stop();
		}

		/// <summary>
		/// After 2 s plays the assembly dialogs, shows the driving truck for 6 s, then swaps
		/// factory for act1 under the black area and starts act1's dialogs. With index 7 used in
		/// TruckEnd, the fire truck needs eight dialogues.
		/// </summary>
		IEnumerator Act2()
		{
			yield return new WaitForSeconds(2f);
            if(truckKind == TruckKind.FireTruck)
            {
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[2]));
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[3]));
            }
            if (truckKind == TruckKind.IcecreamTruck)
            {
                myIcecreamManager.SetActive(true);
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[1]));
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[3]));
            }
            truck.SetActive(false);
			truckWood.SetActive(false);
			animTruck.SetActive(true);
			yield return new WaitForSeconds(6f);
			blackArea.SetActive(true);
			yield return new WaitForSeconds(1.1f);
			ChangeVolumeSetting(true);
			AudioManager.instance.resetAllAudio(false);
			factory.SetActive(false);
			act1.SetActive(true);
            blackArea.GetComponent<Animator>().SetBool("Off", true);
            if(truckKind == TruckKind.FireTruck)
            {
                yield return new WaitForSeconds(1f);
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[4]));
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[5]));
                yield return new WaitForSeconds(3f);
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[6]));
            }
            if(truckKind == TruckKind.IcecreamTruck)
            {
                timerForCakeIceHelpSound = Time.time;
                setIcecreamColliders(false);
                StartCoroutine(playCakeSound());
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[4]));
                setIcecreamColliders(true);
            }
		}

        /// <summary>
        /// Called from Start, copying each wood piece's scene position into
        /// fireTruckCorrectPositions at the same index.
        /// </summary>
        private void SetPositionsForHelpingSystem()
        {
            for (int i = 0; i < woodPieces.Length; i++)
            {
                fireTruckCorrectPositions[i] = woodPieces[i].transform.position;
            }
        }
	}
}
