/*
 * Points a hand helper at whatever the player should act on next, for one scene type chosen by
 * functionalityType. Start casts the shared ManagersParent reference to the manager subtype that
 * type needs and keeps it in a typed field. Update then reads that manager's help flag every frame
 * and either enables the hand with positions taken from the manager or disables it. While
 * DragParent.partInMove is set, Update hides the hand before checking any help flag.
 */
using UnityEngine;
using UnityEngine.UI;
using AlvoDex.TruckPuzzles;
using AlvoDex.AnimalFarm.Game;

namespace AlvoDex.Utility
{
    public class HelpingSystem : MonoBehaviour
    {
        /// <summary>
        /// Must be the subtype that matches functionalityType, for example a CatManager for Cat.
        /// NextSequence needs only the base type, since it reads members reachable on
        /// ManagersParent itself.
        /// </summary>
        public ManagersParent myManager;
        public HandHelper myHandHelper;
        /// <summary>
        /// Selects both the cast done in Start and the single Update branch that runs. Several
        /// values share a manager type and differ only in which flag or position array they read.
        /// </summary>
        public HelperFunctionality functionalityType;

        /// <summary>
        /// Typed views of myManager. Start assigns at most one of them, the one matching
        /// functionalityType, and the rest stay null, which is what each Update branch tests before
        /// using it.
        /// </summary>
        private CatManager myCatManager;
        private TurkeyManager myTurkeyManager;
        private IcecreamManager myIcecreamManager;
        private Truck_Manager myFireTruckManager;
        private TruckterManager myTractorManager;
        private GarbageTruckManager myGarbageManager;





        /// <summary>
        /// Runs once before the first Update, so the typed field is in place before any branch
        /// reads it.
        /// </summary>
        void Start()
        {
            // The hand starts hidden. From the first frame on, Update decides whether to show it.
            myHandHelper.disableHand();
            if (myManager == null)
            {
                Debug.LogError("Animal Manager is not set in editor");

            }
            if (myHandHelper == null)
            {
                Debug.LogError("Hand Helper is not set in editor");

            }
            // Each case is an explicit reference cast, so a myManager of another type throws
            // InvalidCastException here. The typed field then stays null and the matching Update
            // branch's null check skips it.
            switch (functionalityType)
            {
                case HelperFunctionality.Cat:
                    myCatManager = (CatManager)myManager;
                    break;
                case HelperFunctionality.Turkey:
                    myTurkeyManager = (TurkeyManager)myManager;
                    break;
                case HelperFunctionality.TurkeyFlash:
                    myTurkeyManager = (TurkeyManager)myManager;
                    break;
                case HelperFunctionality.IceCreamTruck:
                    myIcecreamManager = (IcecreamManager)myManager;
                    break;
                case HelperFunctionality.IceCreamFactoryHand:
                    myIcecreamManager = (IcecreamManager)myManager;
                    break;
                case HelperFunctionality.IceCreamFactoryFlash:
                    myIcecreamManager = (IcecreamManager)myManager;
                    break;
                case HelperFunctionality.FireTruckHand:
                    myFireTruckManager = (Truck_Manager)myManager;
                    break;
                case HelperFunctionality.FireTruckFlash:
                    myFireTruckManager = (Truck_Manager)myManager;
                    break;
                case HelperFunctionality.TractorHand:
                    myTractorManager = (TruckterManager)myManager;
                    break;
                case HelperFunctionality.TractorFlash:
                    myTractorManager = (TruckterManager)myManager;
                    break;
                case HelperFunctionality.JunkHand:
                    myGarbageManager = (GarbageTruckManager)myManager;
                    break;
                case HelperFunctionality.JunkFlash:
                    myGarbageManager = (GarbageTruckManager)myManager;
                    break;
                case HelperFunctionality.IceCreamTruckRabbit:
                    myIcecreamManager = (IcecreamManager)myManager;
                    break;
                case HelperFunctionality.JunkBinLight:
                    myGarbageManager = (GarbageTruckManager)myManager;
                    break;
                // NextSequence works on myManager directly, so it needs no typed field.
                case HelperFunctionality.NextSequence:
                    break;

            }
        }

        /// <summary>
        /// Each frame at most one branch runs: the one whose type matches and whose manager
        /// reference is non-null, and it ends with return. That branch enables or disables the hand
        /// afresh every frame, so the hand follows changes to the manager's flag and index. When no
        /// branch matches, the hand is left as it was.
        /// </summary>
        void Update()
        {
            // A static flag shared by all draggable parts. While any part is being dragged, every
            // HelpingSystem hides its hand and skips the rest of Update.
            if (DragParent.partInMove)
            {
                myHandHelper.disableHand();
                return;
            }

            // Cat story
            if (functionalityType == HelperFunctionality.Cat && myCatManager != null)
            {
                if (myCatManager.enableHelpUser)
                {

                    // Only this branch passes two different positions: the stored first position
                    // of the active part (firstPositions at activePartIndex) and where that part
                    // is now. Every other branch passes one expression twice.
                    myHandHelper.enableHand(myCatManager.firstPositions[myCatManager.activePartIndex], myCatManager.activePart.gameObject.transform.position);
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            // turkey story
            else if (functionalityType == HelperFunctionality.Turkey && myTurkeyManager != null)
            {
                if (myTurkeyManager.enableHelpUser)
                {
                    // The ColoringTurkey color is an enum cast to int and used as an index, so a
                    // color whose underlying value is 2 points the hand at colorsPosition[2].
                    // colorsPosition therefore needs an entry for every color value that can
                    // occur.
                    myHandHelper.enableHand(myTurkeyManager.colorsPosition[(int)myTurkeyManager.toHelpObject.GetComponent<ColoringTurkey>().color], myTurkeyManager.colorsPosition[(int)myTurkeyManager.toHelpObject.GetComponent<ColoringTurkey>().color]);
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            else if (functionalityType == HelperFunctionality.TurkeyFlash && myTurkeyManager != null)
            {
                if (myTurkeyManager.enableHelpUser)
                {

                    // Points at the current position of the turkey piece at toHelpTurkeyIndex,
                    // read again each frame.
                    myHandHelper.enableHand(myTurkeyManager.turkyPieces[myTurkeyManager.toHelpTurkeyIndex].gameObject.transform.position, myTurkeyManager.turkyPieces[myTurkeyManager.toHelpTurkeyIndex].gameObject.transform.position);

                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            //*****************Ice cream from truck delivers story
            else if (functionalityType == HelperFunctionality.IceCreamTruck && myIcecreamManager != null)
            {
                // The truck delivery branch reads enableHelpUser, while the two factory branches
                // below read helpUserInFactory on the same manager.
                if (myIcecreamManager.enableHelpUser)
                {
                    myHandHelper.enableHand(myIcecreamManager.icecreamPosition, myIcecreamManager.icecreamPosition);
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            else if (functionalityType == HelperFunctionality.IceCreamFactoryHand && myIcecreamManager != null)
            {
                // Each story's Hand and Flash branches share toHelpIndex but read different
                // arrays. Hand variants use the CorrectPositions array and Flash variants the
                // PartsPostions array, so both arrays need an entry at toHelpIndex.
                if (myIcecreamManager.helpUserInFactory)
                {
                    myHandHelper.enableHand(myIcecreamManager.icecreamTruckCorrectPositions[myIcecreamManager.toHelpIndex], myIcecreamManager.icecreamTruckCorrectPositions[myIcecreamManager.toHelpIndex]);


                }
                else
                {

                    myHandHelper.disableHand();
                }
                return;
            }
            else if (functionalityType == HelperFunctionality.IceCreamFactoryFlash && myIcecreamManager != null)
            {
                if (myIcecreamManager.helpUserInFactory)
                {
                    myHandHelper.enableHand(myIcecreamManager.icecreamTruckPartsPostions[myIcecreamManager.toHelpIndex], myIcecreamManager.icecreamTruckPartsPostions[myIcecreamManager.toHelpIndex]);
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            //****************FireTruck story                
            else if (functionalityType == HelperFunctionality.FireTruckHand && myFireTruckManager != null)
            {
                // Same Hand and Flash split as the ice cream factory, using the fire truck
                // manager's flag, index and arrays.
                if (myFireTruckManager.helpUserInFactory)
                {

                    myHandHelper.enableHand(myFireTruckManager.fireTruckCorrectPositions[myFireTruckManager.toHelpIndex], myFireTruckManager.fireTruckCorrectPositions[myFireTruckManager.toHelpIndex]);
                }
                else
                {

                    myHandHelper.disableHand();
                }
                return;
            }
            else if (functionalityType == HelperFunctionality.FireTruckFlash && myFireTruckManager != null)
            {
                if (myFireTruckManager.helpUserInFactory)
                {
                    myHandHelper.enableHand(myFireTruckManager.fireTruckPartsPostions[myFireTruckManager.toHelpIndex], myFireTruckManager.fireTruckPartsPostions[myFireTruckManager.toHelpIndex]);
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            //****************Tractor story  
            else if (functionalityType == HelperFunctionality.TractorHand && myTractorManager != null)
            {
                // Same split again, on the tractor manager's two arrays.
                if (myTractorManager.helpUserInFactory)
                {
                    myHandHelper.enableHand(myTractorManager.tractorTruckCorrectPositions[myTractorManager.toHelpIndex], myTractorManager.tractorTruckCorrectPositions[myTractorManager.toHelpIndex]);
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            else if (functionalityType == HelperFunctionality.TractorFlash && myTractorManager != null)
            {
                if (myTractorManager.helpUserInFactory)
                {
                    myHandHelper.enableHand(myTractorManager.tractorPartsPostions[myTractorManager.toHelpIndex], myTractorManager.tractorPartsPostions[myTractorManager.toHelpIndex]);
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            //****************Junk story              
            else if (functionalityType == HelperFunctionality.JunkHand && myGarbageManager != null)
            {

                // GarbageTruckManager exposes arrays with the same names as the tractor manager's,
                // indexed here by its own toHelpIndex.
                if (myGarbageManager.helpUserInFactory)
                {
                    myHandHelper.enableHand(myGarbageManager.tractorTruckCorrectPositions[myGarbageManager.toHelpIndex], myGarbageManager.tractorTruckCorrectPositions[myGarbageManager.toHelpIndex]);

                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            else if (functionalityType == HelperFunctionality.JunkFlash && myGarbageManager != null)
            {
                if (myGarbageManager.helpUserInFactory)
                {
                    myHandHelper.enableHand(myGarbageManager.tractorPartsPostions[myGarbageManager.toHelpIndex], myGarbageManager.tractorPartsPostions[myGarbageManager.toHelpIndex]);
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            else if (functionalityType == HelperFunctionality.NextSequence && myManager != null)
            {

                // Uses only members reachable through the base ManagersParent, so this branch
                // works whatever subtype myManager is.
                if (myManager.enableHelpForNextScene)
                {
                    myHandHelper.enableHand(myManager.nextSceneBtnPositoin, myManager.nextSceneBtnPositoin);
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            //*******************Truck story
            else if (functionalityType == HelperFunctionality.IceCreamTruckRabbit && myIcecreamManager != null)
            {
                // The rabbit's position is read every frame, so the hand follows the rabbit for as
                // long as enableHelpForRabbit stays true.
                if (myIcecreamManager.enableHelpForRabbit)
                {
                    myHandHelper.enableHand(myIcecreamManager.Rabbit.gameObject.transform.position, myIcecreamManager.Rabbit.gameObject.transform.position);
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
            // Junk story
            else if (functionalityType == HelperFunctionality.JunkBinLight && myGarbageManager != null)
            {
                if (myGarbageManager.enableHelpForAct1)
                {
                    // getHandHelperPosition is called twice per frame, once for each argument.
                    myHandHelper.enableHand(myGarbageManager.getHandHelperPosition(), myGarbageManager.getHandHelperPosition());
                }
                else
                {
                    myHandHelper.disableHand();
                }
                return;
            }
        }


    }

}
