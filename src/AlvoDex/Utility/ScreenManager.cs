/*
 * Adjusts positions and scales in the scene once, in Awake, so that layouts made for one screen
 * shape also fit other shapes. The aspect ratio, width over height, is compared with fixed bands.
 * sceneKind picks the truck branch or the farm branch, and for farm scenes the active scene's name
 * picks the animal. Each matching band calls one Align method, which adds its offsets to the
 * transforms placed in the Inspector or multiplies its scale factors into them, so every result
 * depends on those starting values. Ratios outside every band leave the scene as it was, and so do
 * scene kinds other than TruckPuzzles and AnimalFarm.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using AlvoDex.TruckPuzzles;
using AlvoDex.AnimalFarm;
namespace AlvoDex.Utility
{
    /// <summary>
    /// The offsets are relative, so a second copy of this component on the same object would add
    /// them again; this attribute prevents that second copy.
    /// </summary>
    [DisallowMultipleComponent]
    public class ScreenManager : MonoBehaviour
    {
        /// <summary>
        /// Screen.width and Screen.height are ints, but they are stored as floats here, so the
        /// ratio below uses float division and not integer division.
        /// </summary>
        private float screenW, screenH;
        /// <summary>
        /// This is width over height, read once in Awake. For example, 1920 by 1080 gives about
        /// 1.78, which matches the truck band 1.7 to 1.8 and the cat band 1.66 to 2.
        /// </summary>
        private float resolution;

        /// <summary>
        /// Awake acts only on TruckPuzzles and AnimalFarm; with any other value this component
        /// changes nothing.
        /// </summary>
        public enum SceneKind
        {
            TermsMenu,
            LowerLevels,
            AlphabetPuzzles,
            AnimalFarm,
            FirstWords,
            TruckPuzzles
        }

        /// <summary>
        /// It is set in the Inspector and decides which branch of Awake runs.
        /// </summary>
        public SceneKind sceneKind;

        #region || - - - - - TruckPuzzles Variable - - - - - ||

        /// <summary>
        /// These fields are read only when sceneKind is TruckPuzzles. factoryTruck,
        /// factoryTruckWood, scroll, factoryTruckRightPlace and both scale arrays must be assigned
        /// whenever a band that calls AlignTruck matches.
        /// </summary>
        [Header("Trucks Settings")]
        public GameObject factoryTruck;
        public GameObject factoryTruckWood;
		public GameObject scroll;
		/// <summary>
		/// When AlignTruck runs, every piece must carry a TruckDrag component. The three wider
		/// bands in Awake move the pieces without reading it.
		/// </summary>
		public GameObject[] pieces;
        public GameObject roller1;
        public GameObject roller2;

        public GameObject actTruck;
        /// <summary>
        /// The ice cream truck reads indices up to 5, so that layout needs six entries. The fire
        /// truck and the tractor read only index 0.
        /// </summary>
        public GameObject[] actObject;

        [Space(15)]
        public Transform factoryTruckRightPlace;
        /// <summary>
        /// Index 1 is used for ratios 1.33 to 1.36, and index 0 for 1.49 to 1.54 and 1.59 to 1.65,
        /// so this array and actTruckScale each need at least two entries.
        /// </summary>
        public Vector3[] factoryTruckScale;
        public Vector3[] actTruckScale;

        #endregion

        #region || - - - - - AnimalFarm Variable - - - - - ||

        /// <summary>
        /// These are read only in the scene named 1-Cat. AlignCat reads yarnpieces at indices 0 and
        /// 2, and mousePieces once per offset; every call passes seven offsets.
        /// </summary>
        [Header("Cat Settings")]
        public GameObject[] yarnpieces;
        public GameObject[] mousePieces;
        /// <summary>
        /// AlignTurkey uses these in the scene named 2-Turkey. The two act-1 objects are only
        /// shifted in x; the act-2 objects are also scaled in x and y.
        /// </summary>
        [Header("Turkey Settings")]
        public GameObject turkeyWholeAct1;
        public GameObject turkeyNoColorAct1;
        public GameObject turkeyColorAct2;
        public GameObject turkeyNoColorAct2;
        public GameObject turkeyLittleAct2;
        public GameObject colorsAct2;
        /// <summary>
        /// These are used in 3-Donkey. Each object gets one scale factor and one offset, and the
        /// offset is added to both x and y.
        /// </summary>
        [Header("Donkey Settings")]
        public GameObject Donkey;
        public GameObject Utils;
        public GameObject Sun;
        /// <summary>
        /// These are used in 4-Goat. Both basket arrays are read at indices 0 to 2, so each needs
        /// three entries.
        /// </summary>
        [Header("Goat Settings")]
        public GameObject GoatAct1;
        public GameObject[] BasketsAct2;
        public GameObject[] BasketsAct3;

        #endregion

        /// <summary>
        /// Only the TruckPuzzles branch assigns this field, so it stays null in farm scenes. A
        /// truck scene whose ratio reaches AlignTruck or the ice cream checks needs a
        /// ManagersParent in the scene.
        /// </summary>
        private ManagersParent manager;
        /// <summary>
        /// Every change below adds to or multiplies the current transform, so the layout is correct
        /// only because Awake runs once per instance.
        /// </summary>
        void Awake()
        {
            // The scene name is read because the farm branch tells the animals apart by exact
            // scene names.
            Scene scene = SceneManager.GetActiveScene();
            screenW = Screen.width;
            screenH = Screen.height;
            resolution = screenW / screenH;

            // Truck layouts depend on the ratio alone. Only the first three bands rescale objects
            // and swap the rollers; the last three only move the pieces.
            if (sceneKind == SceneKind.TruckPuzzles)
            {
                // The scene's manager is taken as found, whichever truck it runs; only its
                // truckKind is read.
                manager = FindObjectOfType<ManagersParent>();

                // roller2 starts hidden. Only the bands that call AlignTruck show it and hide
                // roller1, so every other ratio keeps roller1 in its placed state.
                if (roller2 != null)
                {
                    roller2.SetActive(false);
                }
                // The bands are tested in order and do not overlap. For example, 1024 by 768 gives
                // 1.333, which selects this band and scale index 1.
                if (resolution >= 1.33f && resolution <= 1.36f)
                {
                    AlignTruck(.75f, factoryTruckScale[1], actTruckScale[1], new float[] { 1.3f,0 }, new float[] { .65f, 0 });
                }
                else if (resolution >= 1.49f && resolution <= 1.54)
                {
                    AlignTruck(.75f, factoryTruckScale[0], actTruckScale[0], new float[] { 1.3f, 0 }, new float[] { .75f, 0 });
                    // AlignTruck's ice cream case also adds 65 to actObject[5]'s local x. In this
                    // band and the next one the element therefore ends 130 units right of its
                    // placed position, against 65 in the 1.33 to 1.36 band.
                    if (manager.truckKind==TruckKind.IcecreamTruck)
                    {
                        actObject[5].transform.localPosition =new Vector3(actObject[5].transform.localPosition.x+65, actObject[5].transform.localPosition.y, actObject[5].transform.localPosition.z);
                    }
                }
                else if (resolution >= 1.59f && resolution <= 1.65)
                {
                    // In this band the pieces move .35 up and not sideways, because the piece
                    // offset is x 0, y .35.
                    AlignTruck(.75f, factoryTruckScale[0], actTruckScale[0], new float[] { 1.3f, 0 }, new float[] { 0, .35f });
                    if (manager.truckKind == TruckKind.IcecreamTruck)
                    {
                        actObject[5].transform.localPosition = new Vector3(actObject[5].transform.localPosition.x + 65, actObject[5].transform.localPosition.y, actObject[5].transform.localPosition.z);
                    }
                }
                else if (resolution >= 2.16f && resolution <= 2.17f)
                {
                    // Ratios 2.16 to 2.17 only move each piece .55 left and .35 up in world units.
                    // Nothing is rescaled and the rollers are not swapped.
                    foreach (var piece in pieces)
                    {
                        piece.transform.position = new Vector3(piece.transform.position.x - .55f, piece.transform.position.y + .35f, piece.transform.position.z);
                    }
                }
                else if (resolution >= 1.7f && resolution <= 1.8f)
                {
                    // For 1.7 to 1.8, for example 1920 by 1080, each piece moves up .35 and keeps
                    // its x.
                    foreach (var piece in pieces)
                    {
                        piece.transform.position = new Vector3(piece.transform.position.x, piece.transform.position.y + .35f, piece.transform.position.z);
                    }
                }
                else if (resolution >= 2f && resolution <= 2.1)
                {
                    // For 2.0 to 2.1 each piece moves .5 left and .35 up.
                    foreach (var piece in pieces)
                    {
                        piece.transform.position = new Vector3(piece.transform.position.x -0.5f, piece.transform.position.y + .35f, piece.transform.position.z);
                    }
                }
            }

            // The farm branch matches exact scene names, so a renamed scene gets no alignment.
            if (sceneKind == SceneKind.AnimalFarm)
            {
                if (scene.name == "1-Cat")
                {
                    if (yarnpieces!=null && yarnpieces.Length>=2)
                    {
                        // This band's upper bound is exclusive, unlike the other bands. A ratio of
                        // exactly 1.4 therefore matches no cat band.
                        if (resolution >= 1.33f && resolution < 1.4f)
                        {
                            // There is one offset per mouse piece, in index order, and each is
                            // added to local x. The top yarn piece moves 2 left and the bottom one
                            // moves 2 right.
                            float[] mousePositions = new float[] { -3.2f, 2.5f, 1.5f, 2f, 0f, -1.4f, -1f };
                            AlignCat(-2, 2, mousePositions);
                        }
                        else if (resolution >= 1.49f && resolution <= 1.55f)
                        {
                            float[] mousePositions = new float[] { -2.8f, 2f, 1f, 1.7f, 0f, -1f, -.6f };
                            AlignCat(-1, 1, mousePositions);
                        }
                        else if (resolution >= 1.56f && resolution <= 1.65f)
                        {
                            float[] mousePositions = new float[] { -2.5f, 1.5f, .5f, 1.2f, 0f, -.6f, -.2f };
                            AlignCat(-1, 1, mousePositions);
                        }
                        else if (resolution >= 1.66f && resolution <= 2f)
                        {
                            // new float[7] holds seven zeros, so for ratios 1.66 to 2 the yarn and
                            // mouse pieces stay where they were placed.
                            float[] mousePositions = new float[7];
                            AlignCat(0, 0, mousePositions);
                        }
                       
                    }
                }
                if (scene.name == "2-Turkey")
                {
                    // The turkey bands cover 1.33 to 1.4, 1.45 to 1.55, 1.56 to 1.65 and 2.01 to
                    // 2.2. A screen at about 1.78 matches none of them and keeps the placed
                    // layout.
                    if (resolution >= 1.33f && resolution <= 1.4f)
                    {
                        // Argument order matters. The third array goes to turkeyNoColorAct2 and
                        // the fourth to turkeyColorAct2, each given as scale, then x offset. Here
                        // both turkeys shrink to .7 and move .64 right.
                        AlignTurkey(.8f, .8f, new float[] { .7f,.64f }, new float[] { .7f, .64f }, new float[] {.7f , -1.7f }, new float[] { .8f, -2.1f });
                    }
                    else if (resolution >= 1.45f && resolution <= 1.55f)
                    {
                        AlignTurkey(.8f, .8f, new float[] { .8f, .64f }, new float[] { .8f, .64f }, new float[] { .8f, -1.3f }, new float[] { .8f, -1.6f });
                    }
                    else if (resolution >= 1.56f && resolution <= 1.65f)
                    {
                        AlignTurkey(.8f, .8f, new float[] { .8f, .2f }, new float[] { .8f, .2f }, new float[] { .8f, -1.3f }, new float[] { .8f, -1.2f });
                    }
                    else if(resolution >= 2.01f && resolution <= 2.2f)
                    {
                        // The widest band moves the act-1 turkeys only .1 right. It moves the
                        // uncoloured and coloured turkeys 1.6 left at full scale, the little
                        // turkey .2 left and the colours .7 right.
                        AlignTurkey(.1f, .1f, new float[] { 1f,-1.6f}, new float[] { 1f, -1.6f }, new float[] { 1f, -.2f }, new float[] { 1f, .7f });
                    }
                }
                if (scene.name == "3-Donkey")
                {
                    // The first two donkey bands pass identical values.
                    if (resolution >= 1.33f && resolution <= 1.4f)
                    {
                        AlignDonkey(new float[] { .85f, -.5f }, new float[] { .85f, 0f }, new float[] { .85f, .8f });
                    }
                    else if (resolution >= 1.45f && resolution <= 1.55f)
                    {
                        AlignDonkey(new float[] { .85f, -.5f }, new float[] { .85f, 0f }, new float[] { .85f, .8f });
                    }
                    else if (resolution >= 1.56f && resolution <= 1.65f)
                    {
                        AlignDonkey(new float[] { .85f, -.3f }, new float[] { .85f, 0f }, new float[] { .85f, .4f });
                    }
                    else if(resolution >= 2.01f && resolution <= 2.2f)
                    {
                        // Here the donkey and the sun keep scale 1 and offset 0, so only Utils
                        // moves, .3 down and .3 left.
                        AlignDonkey(new float[] { 1.0f, 0f }, new float[] { 1f, 0f }, new float[] { 1f, -.3f });
                    }
                }
                if (scene.name == "4-Goat")
                {
                    // The three goat bands build the same arguments. No goat band goes above 1.65.
                    if (resolution >= 1.33f && resolution <= 1.4f)
                    {
                        List<float[]> basketsAct3Ind = new List<float[]>();
                        // Each entry is x offset, y offset and scale for the BasketsAct3 element
                        // at the same index. The first entry leaves basket 0 unchanged.
                        basketsAct3Ind.Add(new float[] { 0f, 0f, 1 });
                        basketsAct3Ind.Add(new float[] {.5f,.5f, .8f });
                        basketsAct3Ind.Add(new float[] { -10.65f, -3.1f, .8f });
                        // The goat shrinks to .85, moves .15 right and moves .3 down. The act-2
                        // baskets move right by 1.55, stay put, and move left by 1.62, in that
                        // order.
                        AlignGoat(new float[] {.85f,.15f,-.3f }, new float[] { 1.55f, 0f, -1.62f }, basketsAct3Ind);
                    }
                    else if (resolution >= 1.45f && resolution <= 1.55f)
                    {
                        List<float[]> basketsAct3Ind = new List<float[]>();
                        basketsAct3Ind.Add(new float[] { 0f, 0f, 1 });
                        basketsAct3Ind.Add(new float[] { .5f, .5f, .8f });
                        basketsAct3Ind.Add(new float[] { -10.65f, -3.1f, .8f });
                        AlignGoat(new float[] { .85f, .15f, -.3f }, new float[] { 1.55f, 0f, -1.62f }, basketsAct3Ind);
                    }
                    else if (resolution >= 1.56f && resolution <= 1.65f)
                    {
                        List<float[]> basketsAct3Ind = new List<float[]>();
                        basketsAct3Ind.Add(new float[] { 0f, 0f, 1 });
                        basketsAct3Ind.Add(new float[] { .5f, .5f, .8f });
                        basketsAct3Ind.Add(new float[] { -10.65f, -3.1f, .8f });
                        AlignGoat(new float[] { .85f, .15f, -.3f }, new float[] { 1.55f, 0f, -1.62f }, basketsAct3Ind);
                    }
                }
            }
            
        }

        #region || - - - - - TruckPuzzles Functions - - - - - ||

        /// <summary>
        /// Aligning Truck algorithm
        /// </summary>
        /// <param name="actScale"></param>
        /// <param name="facTrcScale"></param>
        /// <param name="actTrcScale"></param>
        /// <param name="scrollPosition"></param>
        /// <param name="piecePosition"></param>
        private void AlignTruck(float actScale,Vector3 facTrcScale, Vector3 actTrcScale,float[] scrollPosition, float[] piecePosition)
        {
            // The method swaps the visible roller and places the factory truck and its wood at
            // factoryTruckRightPlace. It then sets scales, offsets the scroll and the pieces, and
            // last applies extras for manager.truckKind.
            if(roller2!=null)
            {
                roller2.SetActive(true);
            }
            if(roller1!=null)
            {
                roller1.SetActive(false);
            }
            //factory start
            factoryTruck.transform.position = factoryTruckRightPlace.position;

            // Every kind except Trucktor is placed .75 right of the anchor; the tractor sits
            // exactly on it.
            if (manager.truckKind!=TruckKind.Trucktor)
            {
                factoryTruck.transform.position = new Vector3(factoryTruck.transform.position.x+.75f, factoryTruck.transform.position.y, factoryTruck.transform.position.z);
            }

            factoryTruckWood.transform.position = factoryTruckRightPlace.position;

            if (manager.truckKind != TruckKind.Trucktor)
            {
                factoryTruckWood.transform.position = new Vector3(factoryTruckWood.transform.position.x + .75f, factoryTruckWood.transform.position.y, factoryTruckWood.transform.position.z);
            }
        
            // These scales replace the Inspector values outright. Piece and act-object scales
            // below are multiplied instead, so those objects keep their sizes relative to one
            // another.
            factoryTruck.transform.localScale = facTrcScale;
            factoryTruckWood.transform.localScale = facTrcScale;
        //factory end


        //act truck start
            if (manager.truckKind != TruckKind.Trucktor)
            {
                // The tractor keeps its placed act-truck scale. For the fire truck this new value
                // is multiplied again later, so an actTrcScale of (1,1,1) becomes 1.3 on each
                // axis.
                actTruck.transform.localScale = actTrcScale;
            }
            //act truck end

            scroll.transform.position = new Vector3(scroll.transform.position.x+ scrollPosition[0], scroll.transform.position.y+ scrollPosition[1], scroll.transform.position.z);
            foreach (var piece in pieces)
            {
                // The pieces scale by the x component only. For example, a piece at scale 1 with
                // facTrcScale.x .8 becomes .8 on all three axes.
                piece.transform.localScale = piece.transform.localScale * facTrcScale.x;
                piece.transform.position = new Vector3(piece.transform.position.x+ piecePosition[0], piece.transform.position.y + piecePosition[1], piece.transform.position.z);
                // TruckDrag receives the same factor as rightScale. A piece without that component
                // makes GetComponent return null, and this assignment then throws.
                piece.GetComponent<TruckDrag>().rightScale = facTrcScale.x;
            }

            //Spesial setting
            switch (manager.truckKind)
            {
                // None and GarbageTruck get only the shared alignment above.
                case TruckKind.None:
                    break;
                // actObject[0] shrinks to .8 and moves 2 right, while the act truck grows and
                // moves 2 left. Every ratio that reaches AlignTruck lies between 1.33 and 1.65, so
                // the 1.3 factor is the one applied.
                case TruckKind.FireTruck:
                    actObject[0].transform.localScale = actObject[0].transform.localScale * .8f;
                    actObject[0].transform.position = new Vector3(actObject[0].transform.position.x +2, actObject[0].transform.position.y, actObject[0].transform.position.z);
                    if (resolution >= 1.3 && resolution <= 1.65)
                    {
                        actTruck.transform.localScale = actTruck.transform.localScale * 1.3f;
                    }
                    else
                    {
                        actTruck.transform.localScale = actTruck.transform.localScale * 1.1f;
                    }
                    actTruck.transform.position = new Vector3(actTruck.transform.position.x -2, actTruck.transform.position.y, actTruck.transform.position.z);
                    break;
                // Every call in Awake passes .75 as actScale, so the first five act objects shrink
                // to three quarters. The first three also move 2 left.
                case TruckKind.IcecreamTruck:
                    actObject[0].transform.localScale = actObject[0].transform.localScale * actScale;
                    actObject[0].transform.position = new Vector3(actObject[0].transform.position.x +-2, actObject[0].transform.position.y, actObject[0].transform.position.z);
                    actObject[1].transform.localScale = actObject[1].transform.localScale * actScale;
                    actObject[1].transform.position = new Vector3(actObject[1].transform.position.x + -2, actObject[1].transform.position.y, actObject[1].transform.position.z);
                    actObject[2].transform.localScale = actObject[2].transform.localScale * actScale;
                    actObject[2].transform.position = new Vector3(actObject[2].transform.position.x + -2, actObject[2].transform.position.y, actObject[2].transform.position.z);
                    actObject[3].transform.localScale = actObject[3].transform.localScale * actScale;
                    actObject[4].transform.localScale = actObject[4].transform.localScale * actScale;
                    // The offset is in the parent's local units, not in world units.
                    actObject[5].transform.localPosition = new Vector3(actObject[5].transform.localPosition.x+65, actObject[5].transform.localPosition.y, actObject[5].transform.localPosition.z);
                    break;
                // This is the tractor's only extra step. actObject[0] rises 130 local units at
                // 1.33 to 1.36, and 60 in the two other bands.
                case TruckKind.Trucktor:
                    if (resolution >= 1.33f && resolution <= 1.36f)
                    {
                        actObject[0].transform.localPosition = new Vector3(actObject[0].transform.localPosition.x, actObject[0].transform.localPosition.y + 130, actObject[0].transform.localPosition.z);
                    }
                    else if (resolution >= 1.49f && resolution <= 1.54)
                    {
                        actObject[0].transform.localPosition = new Vector3(actObject[0].transform.localPosition.x, actObject[0].transform.localPosition.y + 60, actObject[0].transform.localPosition.z);
                    }
                    else if (resolution >= 1.59f && resolution <= 1.65)
                    {
                        actObject[0].transform.localPosition = new Vector3(actObject[0].transform.localPosition.x, actObject[0].transform.localPosition.y + 60, actObject[0].transform.localPosition.z);
                    }
                    break;
                case TruckKind.GarbageTruck:
                    break;
            }

        }
        #endregion

        #region || - - - - - AnimalFarm Functions - - - - - ||

        /// <summary>
        /// goatAct1Ind is scale, x offset, y offset. basketsInd gives one x offset per act-2
        /// basket. Both loops run exactly three times, so basketsInd and basketsAct3Ind need three
        /// entries each.
        /// </summary>
        private void AlignGoat(float[] goatAct1Ind,float[] basketsInd, List<float[]> basketsAct3Ind)
        {
            // Scale factors multiply x and y only; z scale stays as placed.
            GoatAct1.transform.localScale = new Vector3(GoatAct1.transform.localScale.x* goatAct1Ind[0], GoatAct1.transform.localScale.y * goatAct1Ind[0], GoatAct1.transform.localScale.z);
            GoatAct1.transform.localPosition = new Vector3(GoatAct1.transform.localPosition.x + goatAct1Ind[1], GoatAct1.transform.localPosition.y + goatAct1Ind[2], GoatAct1.transform.localPosition.z);

            for (int i = 0; i < 3; i++)
            {
                BasketsAct2[i].transform.localPosition= new Vector3(BasketsAct2[i].transform.localPosition.x+basketsInd[i], BasketsAct2[i].transform.localPosition.y, BasketsAct2[i].transform.localPosition.z);
            }

            for (int i = 0; i < 3; i++)
            {
                BasketsAct3[i].transform.localPosition = new Vector3(BasketsAct3[i].transform.localPosition.x + basketsAct3Ind[i][0], BasketsAct3[i].transform.localPosition.y + basketsAct3Ind[i][1], BasketsAct3[i].transform.localPosition.z);
                BasketsAct3[i].transform.localScale = new Vector3(BasketsAct3[i].transform.localScale.x * basketsAct3Ind[i][2], BasketsAct3[i].transform.localScale.y * basketsAct3Ind[i][2], BasketsAct3[i].transform.localScale.z);
            }
        }
        /// <summary>
        /// The two act-1 turkeys get x offsets only. Each act-2 array is scale factor, then x
        /// offset. Scale multiplies x and y, and y position is never changed.
        /// </summary>
        private void AlignTurkey(float turkeyWholeAct1X, float turkeyNoColorAct1X, float[] noColorAct2, float[] turkeyColorAct2X, float[] turkeyLittleAct2Ind, float[] colorsAct2Ind)
        {
            turkeyWholeAct1.transform.localPosition = new Vector3(turkeyWholeAct1.transform.localPosition.x+ turkeyWholeAct1X, turkeyWholeAct1.transform.localPosition.y, turkeyWholeAct1.transform.localPosition.z);
            turkeyNoColorAct1.transform.localPosition = new Vector3(turkeyNoColorAct1.transform.localPosition.x+ turkeyNoColorAct1X, turkeyNoColorAct1.transform.localPosition.y, turkeyNoColorAct1.transform.localPosition.z);
            turkeyNoColorAct2.transform.localScale = new Vector3(turkeyNoColorAct2.transform.localScale.x * noColorAct2[0], turkeyNoColorAct2.transform.localScale.y *noColorAct2[0], turkeyNoColorAct2.transform.localScale.z);
            turkeyNoColorAct2.transform.localPosition = new Vector3(turkeyNoColorAct2.transform.localPosition.x + noColorAct2[1], turkeyNoColorAct2.transform.localPosition.y, turkeyNoColorAct2.transform.localPosition.z);
            turkeyColorAct2.transform.localScale = new Vector3(turkeyColorAct2.transform.localScale.x * turkeyColorAct2X[0], turkeyColorAct2.transform.localScale.y * turkeyColorAct2X[0], turkeyColorAct2.transform.localScale.z);
            turkeyColorAct2.transform.localPosition = new Vector3(turkeyColorAct2.transform.localPosition.x + turkeyColorAct2X[1], turkeyColorAct2.transform.localPosition.y, turkeyColorAct2.transform.localPosition.z);
            turkeyLittleAct2.transform.localScale = new Vector3(turkeyLittleAct2.transform.localScale.x * turkeyLittleAct2Ind[0], turkeyLittleAct2.transform.localScale.y * turkeyLittleAct2Ind[0], turkeyLittleAct2.transform.localScale.z);
            turkeyLittleAct2.transform.localPosition = new Vector3(turkeyLittleAct2.transform.localPosition.x + turkeyLittleAct2Ind[1], turkeyLittleAct2.transform.localPosition.y, turkeyLittleAct2.transform.localPosition.z);
            colorsAct2.transform.localScale = new Vector3(colorsAct2.transform.localScale.x * colorsAct2Ind[0], colorsAct2.transform.localScale.y * colorsAct2Ind[0], colorsAct2.transform.localScale.z);
            colorsAct2.transform.localPosition = new Vector3(colorsAct2.transform.localPosition.x + colorsAct2Ind[1], colorsAct2.transform.localPosition.y, colorsAct2.transform.localPosition.z);
        }

        /// <summary>
        /// yarnpieces[0] moves by topIndex and yarnpieces[2] by bottonIndex, both along local x;
        /// yarnpieces[1] is not moved. Each mouse piece gets the offset at its own index, so
        /// mousePieces must be at least as long as mousePartsInd.
        /// </summary>
        private void AlignCat(float topIndex,float bottonIndex, float[] mousePartsInd)
        {
            yarnpieces[0].transform.localPosition = new Vector3(yarnpieces[0].transform.localPosition.x + topIndex, yarnpieces[0].transform.localPosition.y, yarnpieces[0].transform.localPosition.z);
            yarnpieces[2].transform.localPosition = new Vector3(yarnpieces[2].transform.localPosition.x + bottonIndex, yarnpieces[2].transform.localPosition.y, yarnpieces[2].transform.localPosition.z);
            for (int i = 0; i < mousePartsInd.Length; i++)
            {
                mousePieces[i].transform.localPosition = new Vector3(mousePieces[i].transform.localPosition.x + mousePartsInd[i], mousePieces[i].transform.localPosition.y, mousePieces[i].transform.localPosition.z);
            }
        }
        /// <summary>
        /// Each array is scale factor, then offset. The single offset is added to both x and y, so
        /// the object moves diagonally. For example, .85 and -.5 shrink the donkey to 85 percent
        /// and move it .5 left and .5 down.
        /// </summary>
        private void AlignDonkey(float[] donkeyInd, float[] sunInd, float[] utilsInd)
        {
            Donkey.transform.localScale = new Vector3(Donkey.transform.localScale.x*donkeyInd[0], Donkey.transform.localScale.y * donkeyInd[0], Donkey.transform.localScale.z);
            Donkey.transform.localPosition = new Vector3(Donkey.transform.localPosition.x + donkeyInd[1], Donkey.transform.localPosition.y + donkeyInd[1], Donkey.transform.localPosition.z);

            Sun.transform.localScale = new Vector3(Sun.transform.localScale.x* sunInd[0], Sun.transform.localScale.y * sunInd[0], Sun.transform.localScale.z);
            Sun.transform.localPosition = new Vector3(Sun.transform.localPosition.x + sunInd[1], Sun.transform.localPosition.y + sunInd[1], Sun.transform.localPosition.z);

            Utils.transform.localScale = new Vector3(Utils.transform.localScale.x * utilsInd[0], Utils.transform.localScale.y * utilsInd[0], Utils.transform.localScale.z);
            Utils.transform.localPosition = new Vector3(Utils.transform.localPosition.x + utilsInd[1], Utils.transform.localPosition.y + utilsInd[1], Utils.transform.localPosition.z);

        }
        #endregion
    }
}
