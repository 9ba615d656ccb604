/*
 * Drives the map of terms, where scripts read the seeded GameManager state. It covers the intro on
 * the first visit, the rabbit prompt on later visits, swiping between sections, and buying terms
 * through a loopback server with a relay that can fail chosen requests. It also covers payment
 * links per term, the shop screen, the toys' tap-and-rest timings, and the reminder schedule.
 * ShopState seeds GameManager with four terms. LayOutMap builds the scene and stores the built
 * objects in the fields below, which the tests then drive and inspect. Both must run before a test
 * interacts with the map.
 */
using System;
using System.Linq;
using System.Text;
using AlvoDex.Game;
using AlvoDex.Utility;
using Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J10–J13, J15, J16: the map of terms, its shop and its toys.</summary>
public class MapTests : GameTest
{
    /// <summary>
    /// Scene for each term by index; once term 1 is bought, opening it loads index 1.
    /// </summary>
    static readonly string[] TermScenes = { "2-1- AlphabetPuzzles", "2-2- AnimalFarm", "2-3- FirstWords", "2-4- TruckPuzzles" };
    /// <summary>
    /// These fields are filled by LayOutMap; `doors` is also set by the toys test's own layout.
    /// </summary>
    TermsManager terms;
    WordMove move;
    GameObject container, sun;
    RabitScript rabbit;
    InAppPayment pay;
    SettingShop shop;
    AnimationManager doors;
    BoxCollider2D toy;

    /// <summary>The state the sign-in's app check leaves: term 1 paid, the others not.</summary>
    static void ShopState(params int[] days)
    {
        // A term counts as open when its days are above zero. Its price is built from 150 + i, so
        // term 1 shows 151 followed by the unit text. The other-terms list holds term i+1 and the
        // next term with wrap-around, using 1-based numbers: index 1 gives "2,3" and index 3 gives
        // "4,1". J12 expects the gift name for term 1 to be termsNames[2], the second entry. The
        // days array must hold at least four values.
        GameManager gm = GameManager.Instance;
        gm.termsNames = new[] { "الفبا", "مزرعه", "کلمه ها", "کامیون ها" };
        gm.nowTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        for (int i = 0; i < 4; i++)
        {
            gm.remindDays[i] = days[i];
            gm.isTermsOpen[i] = days[i] > 0;
            gm.priseTermes[i] = (150 + i) + " هزار تومان";
            gm.contentTermes[i] = "description " + i;
            gm.openAnotherTermes[i] = (i + 1) + "," + ((i + 1) % 4 + 1);
            gm.paymentLink[i] = "http://pay.example/payment/" + i;
        }
    }

    /// <summary>
    /// The first-visit flag and the static world index are set before the layout, so the scene's
    /// scripts see them when they start. The static index would otherwise keep an earlier test's
    /// value.
    /// </summary>
    void LayOutMap(bool firstVisit, bool rabbitFound = false)
    {
        GameManager.Instance.isFirstTime = firstVisit;
        WorldTouch.WorldIndex = 0;
        Host.Layout("2- TermsMenu", () =>
        {
            GameScene();
            GameObject world = Obj("World");
            world.transform.position = new Vector3(0, 2, 0);
            world.transform.localScale = Vector3.one / 108f;
            container = Obj("Terms", world.transform);
            move = container.AddComponent<WordMove>();
            container.AddComponent<WorldTouch>();
            sun = Obj("Sun");
            move.sun = sun;
            move.sunAnime = sun.AddComponent<Animator>();
            move.sunScript = sun.AddComponent<SunScript>();
            move.musicSun = Obj("MusicSun");
            move.sunBtn = Btn("SunButton").gameObject;

            terms = Obj("TermsManager").AddComponent<TermsManager>();
            terms.termsContainer = container;
            terms.sun = sun;
            // The intro scrolls the world back to this point; J10 waits for the container to reach
            // zero.
            terms.finishTransform = Vector3.zero;
            terms.mainMusic = Clip("mapMusic", 30f);
            // Clip lengths set the timing: the look-around line follows the 2-second greeting
            // (absent at 1.9 s, present at 2.1 s).
            terms.dialogue1 = new[] { Clip("hello", 2f) };
            terms.dialogue2 = new[] { Clip("lookAround", 3f) };
            terms.dialogue3 = new[] { Clip("pickATerm", 1f) };
            terms.didYouFindRabbit = Clip("whereIsRabbit", 2f);
            terms.findRabbit = new[] { Clip("findRabbit", 1f) };
            // A touchable rabbit. Its found flag decides whether a later visit asks for it.
            rabbit = Sprite("rabbit", new Vector3(6, -3, 0), collider: true).AddComponent<RabitScript>();
            rabbit.gameObject.AddComponent<Animator>();
            rabbit.clip = Clip("rabbitLaugh");
            rabbit.hasBeenFound = rabbitFound;
            terms.rabbit = rabbit.gameObject;
            // This collider is checked as off while a shop popup is open and back on after the
            // popup closes.
            toy = Sprite("toy", new Vector3(-6, -3, 0), collider: true).GetComponent<BoxCollider2D>();

            GameObject shopObj = Obj("Shop");
            doors = shopObj.AddComponent<AnimationManager>();
            doors.DorAnime = Obj("Doors").AddComponent<Animator>();
            // Eight doors under one animator. J15 checks which of them are active.
            doors.DorObj = Enumerable.Range(0, 8).Select(i => Obj("Door" + i, doors.DorAnime.transform)).ToArray();
            doors.MaskUi = Obj("Mask");
            doors.MaskUi.AddComponent<Image>().enabled = false;
            shopObj.AddComponent<ChechFirst>();
            shopObj.AddComponent<ChangeScene>();
            pay = shopObj.AddComponent<InAppPayment>();
            pay.wordmove = move;
            pay.sceenNames = TermScenes;
            // The same four term buttons serve both the payment popup and the terms manager.
            pay.termsButton = Enumerable.Range(0, 4).Select(i => Btn("Term" + i).gameObject).ToArray();
            terms.termsButtons = pay.termsButton.Select(b => b.GetComponent<Button>()).ToArray();
            pay.termesOnSprite = new Sprite("termOn");
            pay.termsOffSprite = new Sprite("termOff");
            // The popup and its loading, no-internet and server-down pages all start hidden.
            pay.rootShop = Obj("BuyPopup", null, false);
            pay.rootShop.AddComponent<Image>();
            pay.priceText = Label("Price", pay.rootShop.transform);
            pay.contentText = Label("Content", pay.rootShop.transform);
            pay.termBox = Obj("TermBox", pay.rootShop.transform);
            pay.termBox.AddComponent<RectTransform>();
            pay.termName = Label("TermName", pay.termBox.transform);
            pay.termBoxGift = Obj("GiftBox", pay.rootShop.transform);
            pay.termNameGift = Label("GiftName", pay.termBoxGift.transform);
            pay.PayButton = Btn("Pay", pay.rootShop.transform).gameObject;
            pay.loadingObj = Obj("ShopLoading", null, false);
            pay.noInternetPage = Obj("NoInternet", null, false);
            pay.serverDownPage = Obj("ServerDown", null, false);

            shop = shopObj.AddComponent<SettingShop>();
            shop.wordmove = move;
            shop.rootShop = Obj("ShopScreen", null, false);
            shop.bigClose = Obj("BigClose", shop.rootShop.transform);
            shop.termsButton = Enumerable.Range(0, 4).Select(i => Btn("ShopTerm" + i, shop.rootShop.transform).gameObject).ToArray();
            shop.shopIcon = Enumerable.Range(0, 4).Select(i => Add<Image>("ShopIcon" + i, shop.rootShop.transform).gameObject).ToArray();
            shop.lockIcon = Enumerable.Range(0, 4).Select(i => Obj("Lock" + i, shop.rootShop.transform)).ToArray();
            shop.shopRemindText = Enumerable.Range(0, 4).Select(i =>
            {
                Text days = Label("Days" + i, shop.rootShop.transform);
                Label("DaysUnit" + i, days.transform);
                return days;
            }).ToArray();
            // With a minimum of 3, J13 shows terms with 2 and 3 days in the ending colour and a
            // term with 30 days in the normal colour.
            shop.minimumDaysForExtension = 3;
            shop.isAlowToExtension = true;
            shop.normalColor = new Color(0, 0, 0, 1);
            shop.Endingcolor = new Color(1, 0, 0, 1);
            shop.buy_icon = new Sprite("buy");
            shop.plus_icon = new Sprite("extend");
            shop.plus_icon_disable = new Sprite("notAllowed");
        });
        Host.Step();
    }

    bool Played(string clip) => AudioSource.Log.Any(e => e.clip == clip);

    [Fact]
    public void J10_TheFirstVisitLocksInputWhileTheIntroPlays()
    {
        // Only term 0 has days left, so only it counts as open.
        ShopState(30, 0, 0, 0);
        LayOutMap(firstVisit: true);
        Assert.False(move.enabled);
        Assert.False(container.GetComponent<WorldTouch>().enabled);
        Assert.All(terms.termsButtons, b => Assert.False(b.interactable));
        Assert.False(sun.activeSelf);
        Assert.True(Played("mapMusic"));
        Assert.True(Played("hello"));
        // Just under the 2-second greeting, the next line has not played and the world is still
        // moving with input locked.
        Host.Run(1.9f);
        Assert.False(Played("lookAround"));
        Assert.NotEqual(Vector3.zero, container.transform.position);
        Assert.False(move.enabled);
        Host.Run(0.2f);
        Assert.True(Played("lookAround"));

        // Allows up to 20 seconds for the intro scroll. After one more step, input, the sun and
        // the term buttons are all unlocked.
        Assert.True(Host.RunUntil(() => container.transform.position == Vector3.zero, 20f));
        Host.Step();
        Assert.True(move.enabled);
        Assert.True(sun.activeSelf);
        Assert.All(terms.termsButtons, b => Assert.True(b.interactable));
        Assert.False(Played("pickATerm"));
        // The pick-a-term line comes about 3 seconds after the world settles. The door counter is
        // then 1, and no rabbit prompt played on a first visit.
        Host.Run(3f);
        Assert.True(Played("pickATerm"));
        Assert.Equal(1, GameManager.Instance.firstTimeDoorInt);
        Assert.False(Played("whereIsRabbit"));
    }

    [Fact]
    public void J10_ALaterVisitAsksForTheRabbitOnceUnlessItWasFound()
    {
        ShopState(30, 0, 0, 0);
        // On a later visit, input is on at once, the rabbit question plays, and the
        // find-the-rabbit line follows by 6.1 seconds.
        LayOutMap(firstVisit: false);
        Assert.True(move.enabled);
        Assert.False(Played("hello"));
        Assert.True(Played("whereIsRabbit"));
        Host.Run(6.1f);
        Assert.True(Played("findRabbit"));

        // Resets the engine mid-test and rebuilds the map with the rabbit already found; no
        // question plays within 7 seconds.
        Host.Reset();
        ShopState(30, 0, 0, 0);
        LayOutMap(firstVisit: false, rabbitFound: true);
        Host.Run(7f);
        Assert.False(Played("whereIsRabbit"));
    }

    [Fact]
    public void J11_ASwipeMovesTheWorldOneSectionAndRestartsTheSun()
    {
        ShopState(30, 0, 0, 0);
        LayOutMap(firstVisit: false);
        // The sun button is disabled first, so its re-enabling after the swipe is visible.
        move.sunBtn.GetComponent<Button>().interactable = false;
        // A 100-pixel drag to the left: X reads -1869 during the drag and returns to -100 after
        // release. At that point the container sits at local x -1869 and the world index is 1.
        Host.Press(new Vector2(1400, 540));
        Host.Step();
        Host.Move(new Vector2(1300, 540));
        Host.Step();
        Assert.Equal(-1869, move.X);
        Host.Release();
        Assert.True(Host.RunUntil(() => move.X == -100, 3f));
        Assert.Equal(-1869f, container.transform.localPosition.x);
        Assert.Equal(1, WorldTouch.WorldIndex);
        Assert.True(move.sunBtn.GetComponent<Button>().interactable);
        Assert.Equal("Sun_Start_Fade", move.sunAnime.CurrentState);

        // A 100-pixel drag to the right moves back to section 0 at local x 0.
        Host.Press(new Vector2(800, 540));
        Host.Step();
        Host.Move(new Vector2(900, 540));
        Host.Step();
        Host.Release();
        Assert.True(Host.RunUntil(() => move.X == -100, 3f));
        Assert.Equal(0f, container.transform.localPosition.x);
        Assert.Equal(0, WorldTouch.WorldIndex);
    }

    [Fact]
    public void J12_APaidTermOpensAndAnUnpaidOneSellsThenOpensOnceBought()
    {
        // Creates an account on the server and stores its phone under "ph" and its token under
        // "to".
        UseServer();
        string phone = "09120000001";
        PlayerPrefs.SetString("ph", phone);
        PlayerPrefs.SetString("to", Account(phone, "1111"));
        ShopState(30, 0, 0, 0);
        LayOutMap(firstVisit: false);

        // Term 1 has no days, so tapping it opens the buy popup. The popup shows index 1's price
        // and description, its name, and termsNames[2] as the gift from the "2,3" list.
        Host.Click(terms.termsButtons[1]);
        Assert.True(pay.rootShop.activeSelf);
        Assert.Equal("151 هزار تومان", pay.priceText.text);
        Assert.Equal("description 1", pay.contentText.text);
        Assert.Equal("مزرعه", pay.termName.text);
        Assert.Equal("کلمه ها", pay.termNameGift.text);
        Assert.False(toy.enabled);
        Assert.True(move.isSetingUp);
        Host.Click(pay.PayButton.GetComponent<Button>());
        // Paying opens only index 1's payment link.
        Assert.Equal(new[] { "http://pay.example/payment/1" }, Application.OpenedUrls);

        // Back from the payment page while every server answers the shop request with an error.
        UseRelay();
        // The relay answers the next four shop requests with HTTP 500. Losing and regaining focus
        // triggers the check, which must end on the server-down page with loading hidden.
        failing["shop"] = 4;
        Host.Focus(false);
        Host.Focus(true);
        Assert.True(Host.RunUntil(() => pay.serverDownPage.activeSelf, 2f));
        Assert.False(pay.loadingObj.activeSelf);
        Host.Click(terms.termsButtons[1]);
        Host.Click(pay.PayButton.GetComponent<Button>());

        // Records term number 2, which is index 1, with 90 days. After refocusing, the shop
        // request reaches the server, the popup closes and remindDays[1] becomes 90.
        server.RecordPayment(phone, 2, 90);
        Host.Focus(false);
        Host.Focus(true);
        Host.Run(0.2f);
        Assert.Contains("shop", server.Requests);
        Assert.False(pay.rootShop.activeSelf);
        Assert.True(toy.enabled);
        Assert.Equal(90, GameManager.Instance.remindDays[1]);
        // Term 2 is still unpaid, so it opens the popup, which is then closed.
        Host.Click(terms.termsButtons[2]);
        Assert.True(pay.rootShop.activeSelf);
        pay.OnclickCloseShop();

        // Term 1 is now paid, so it starts the door animation, shows the mask and clears the
        // first-time flag. One step later, TermScenes[1] is the active scene.
        Host.Click(terms.termsButtons[1]);
        Assert.True(doors.DorAnime.GetBool("Start"));
        Assert.True(doors.MaskUi.GetComponent<Image>().enabled);
        Assert.False(GameManager.Instance.isFirstTime);
        Host.Step();
        Assert.Equal("2-2- AnimalFarm", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J12_EachTermKeepsItsOwnPaymentLinkWhateverOrderTheServerListsThem()
    {
        var check = Add<NewRestAppCheck>("AppCheck");
        // The server lists term 2 before term 1. Each link must still land at index term_number -
        // 1, built from that term's package id and the same second argument given to ShopData.
        check.ShopData(Newtonsoft.Json.Linq.JArray.Parse(
            "[{'term_number':2,'package_id':6,'package_price':'150000','package_description':'','has_payment':[]}," +
            "{'term_number':1,'package_id':5,'package_price':'150000','package_description':'','has_payment':[]}]"), 7);
        Assert.Equal(check.SetPaymenLinkShop(7, 5), GameManager.Instance.paymentLink[0]);
        Assert.Equal(check.SetPaymenLinkShop(7, 6), GameManager.Instance.paymentLink[1]);
    }

    [Fact]
    public void J13_TheShopShowsDaysLeftAndWhatEachTermOffers()
    {
        // Days 0, 2, 30, 3. Term 0 is locked with the buy icon and no days text. Terms 1 and 3 are
        // at or below the minimum of 3, so they show the ending colour. Term 2 shows "30" with the
        // extend icon.
        ShopState(0, 2, 30, 3);
        LayOutMap(firstVisit: false);
        shop.GetComponent<SettingShop>().OnClickShop();
        Assert.True(shop.rootShop.activeSelf);
        Assert.False(toy.enabled);

        Assert.True(shop.lockIcon[0].activeSelf);
        Assert.False(shop.shopRemindText[0].gameObject.activeSelf);
        Assert.Equal("buy", shop.shopIcon[0].GetComponent<Image>().sprite.name);
        Assert.Equal(shop.Endingcolor, shop.shopRemindText[1].color);
        Assert.Equal(shop.Endingcolor, shop.shopRemindText[3].color);
        Assert.Equal(shop.normalColor, shop.shopRemindText[2].color);
        Assert.Equal("30", shop.shopRemindText[2].text);
        Assert.Equal("extend", shop.shopIcon[2].GetComponent<Image>().sprite.name);
        // With extension turned off, term 2 becomes NoAllow while term 0 stays Buy.
        shop.isAlowToExtension = false;
        Assert.Equal(SettingShop.termsstate.NoAllow, shop.GetstateShop(2));
        Assert.Equal(SettingShop.termsstate.Buy, shop.GetstateShop(0));

        // The shop's term 0 button opens the payment popup for term 0. Closing that popup leaves
        // the shop's big close showing, and closing the shop restores the toy collider and clears
        // isSetingUp.
        Host.Click(shop.termsButton[0].GetComponent<Button>());
        Assert.True(pay.rootShop.activeSelf);
        Assert.Equal("150 هزار تومان", pay.priceText.text);
        Host.Click(pay.PayButton.GetComponent<Button>());
        Assert.Equal(new[] { "http://pay.example/payment/0" }, Application.OpenedUrls);
        pay.OnclickCloseShop();
        Assert.True(shop.bigClose.activeSelf);
        shop.OnClickCloseShop();
        Assert.False(shop.rootShop.activeSelf);
        Assert.True(toy.enabled);
        Assert.False(move.isSetingUp);
    }

    /// <summary>
    /// A touchable sprite with an Animator and the given script, for the toys test.
    /// </summary>
    static T Toy<T>(string name, Vector3 at) where T : MonoBehaviour
    {
        GameObject go = Sprite(name, at, collider: true);
        go.AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    [Fact]
    public void J15_EachToyOnTheMapAnswersATapThenRestsForItsTime()
    {
        FlowerScript flower = null;
        GirafeScript giraffe = null;
        GoatScript goat = null;
        LadybugScript ladybug = null;
        RainingCloudController cloud = null;
        ShowParticleOnClick grass = null;
        AligatorScript alligator = null;
        OwlScript owl = null;
        RabitScript hare = null;
        shopController candy = null;
        UpTruckAnimationsTruck truck = null;
        playTruckSFX horn = null;
        GameObject apple = null, owlTemplate = null;
        // Door animation state 2, so doors 2 and 6 are the active ones at the end.
        GameManager.Instance.AnimationState = 2;
        Host.Layout("2- TermsMenu", () =>
        {
            MainCamera();
            AudioHub();
            doors = Obj("Shop").AddComponent<AnimationManager>();
            doors.DorAnime = Obj("Doors").AddComponent<Animator>();
            doors.DorObj = Enumerable.Range(0, 8).Select(i => Obj("Door" + i, doors.DorAnime.transform)).ToArray();
            doors.MaskUi = Obj("Mask");
            doors.MaskUi.AddComponent<Image>().enabled = false;
            doors.clip = Clip("doorCreak");
            flower = Toy<FlowerScript>("flower", new Vector3(-7, 3, 0));
            flower.clip = Clip("flowerSong");
            giraffe = Toy<GirafeScript>("giraffe", new Vector3(-5, 3, 0));
            giraffe.clip = Clip("giraffeHum");
            goat = Toy<GoatScript>("goat", new Vector3(-3, 3, 0));
            goat.clip = Clip("maa");
            ladybug = Toy<LadybugScript>("ladybug", new Vector3(-1, 3, 0));
            ladybug.clip = Clip("buzz");
            cloud = Toy<RainingCloudController>("cloud", new Vector3(1, 3, 0));
            cloud.clip = Clip("rain", 3f);
            cloud.drops = Obj("drops", cloud.transform);
            cloud.growingFlowers = Sprite("growing", new Vector3(1, -4, 0));
            cloud.growingFlowers.AddComponent<Animator>();
            cloud.growingFlowers.GetComponent<SpriteRenderer>().enabled = false;
            grass = Toy<ShowParticleOnClick>("grass", new Vector3(3, 3, 0));
            grass.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            grass.myParticle = Obj("sparkle").AddComponent<ParticleSystem>();
            alligator = Toy<AligatorScript>("alligator", new Vector3(5, 3, 0));
            alligator.clip = Clip("chomp");
            alligator.pSystem = Obj("splash", alligator.transform);
            alligator.pSystem.AddComponent<ParticleSystem>();
            // The owl spawns a copy of this inactive template as its child. The test reads the Owl
            // trigger from the copy's inner animator and checks that the template stays inactive.
            owlTemplate = Obj("owlBody", null, false);
            Obj("owlAnimation", owlTemplate.transform).AddComponent<Animator>();
            owl = Toy<OwlScript>("owl", new Vector3(7, 3, 0));
            owl.prefab = owlTemplate;
            owl.clip = Clip("hoot");
            hare = Toy<RabitScript>("rabbit", new Vector3(-7, -1, 0));
            candy = Toy<shopController>("candyShop", new Vector3(-5, -1, 0));
            Obj("candies", candy.transform).AddComponent<ParticleSystem>();
            truck = Toy<UpTruckAnimationsTruck>("iceCreamTruck", new Vector3(-3, -1, 0));
            truck.clip = Clip("truckSong", 9f);
            truck.musicBandGo = Obj("band").AddComponent<Animator>();
            truck.m_ParticleSystem = Obj("notes").AddComponent<ParticleSystem>();
            horn = Obj("horn").AddComponent<playTruckSFX>();
            horn.clip1 = Clip("honk", 1f);
            horn.clip2 = Clip("engine", 1f);
            // Tagged and inactive, with a Rigidbody2D. Once activated, it ends up parented to the
            // alligator.
            apple = Sprite("apple", new Vector3(5, 5, 0), collider: true);
            apple.tag = "Apple";
            apple.SetActive(false);
            apple.AddComponent<Rigidbody2D>();
        });
        Host.Step();
        string[] Triggers(Component c) => (c.GetComponentInChildren<Animator>(true)).Triggers.ToArray();
        bool Played(string clip) => AudioSource.Log.Any(e => e.clip == clip);
        void Tap(Component c) => Host.TapWorld(c.transform.position);

        // One tap per toy. Right after, every listed sound has played except the giraffe's, and
        // each toy in the later list has its collider off.
        foreach (Component toy in new Component[] { flower, giraffe, goat, ladybug, hare, alligator, owl, truck, candy, cloud, grass })
            Tap(toy);
        Assert.Equal(new[] { "Move" }, Triggers(flower));
        Assert.Equal(new[] { "Move" }, Triggers(giraffe));
        Assert.Equal(new[] { "Move" }, Triggers(goat));
        Assert.Equal(new[] { "Move" }, Triggers(ladybug));
        Assert.Equal(new[] { "Rabbit" }, Triggers(hare));
        Assert.True(hare.hasBeenFound);
        Assert.Equal(new[] { "GoDown" }, Triggers(alligator));
        Assert.Equal(new[] { "Owl" }, owl.transform.GetChild(0).GetChild(0).GetComponent<Animator>().Triggers);
        Assert.True(truck.musicBandGo.enabled);
        // The truck turns the music down to 0.2 while it plays; it is back to 1 by the 9-second
        // mark.
        Assert.Equal(0.2f, AudioManager.instance.MusicAudioSource().volume);
        Assert.True(truck.m_ParticleSystem.emission.enabled);
        Assert.True(candy.GetComponentInChildren<ParticleSystem>().emission.enabled);
        Assert.All(new[] { "flowerSong", "maa", "buzz", "chomp", "hoot", "truckSong", "rain", "correct" }, c => Assert.True(Played(c), c));
        Assert.False(Played("giraffeHum"));
        Assert.Single(grass.GetComponentsInChildren<ParticleSystem>());
        Assert.All(new Component[] { flower, giraffe, goat, ladybug, hare, owl, truck, candy },
            c => Assert.False(c.GetComponent<Collider2D>().enabled, c.name));

        // Times are cumulative from the taps. At 1.1 s the giraffe hums while the candy shop is
        // still resting, and the candy shop comes back at 1.6 s. At 2.6 s the flower returns, the
        // splash stops and the cloud's flowers are growing.
        Host.Run(1.1f);
        Assert.True(Played("giraffeHum"));
        Assert.False(candy.GetComponent<Collider2D>().enabled);
        Assert.True(alligator.pSystem.GetComponent<ParticleSystem>().emission.enabled);
        Host.Run(0.5f);
        Assert.True(candy.GetComponent<Collider2D>().enabled);
        Assert.False(candy.GetComponentInChildren<ParticleSystem>().emission.enabled);
        Host.Run(1f);
        Assert.True(flower.GetComponent<Collider2D>().enabled);
        Assert.False(alligator.pSystem.GetComponent<ParticleSystem>().emission.enabled);
        Assert.True(cloud.growingFlowers.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal("GrowingAnimation", cloud.growingFlowers.GetComponent<Animator>().CurrentState);
        Assert.Equal(Vector3.zero, cloud.drops.transform.localPosition);
        // At 5.0 s the owl's body is gone, and the ladybug, rabbit and goat are back. At 5.5 s the
        // owl returns. At 7.5 s the giraffe and alligator return. At 9.0 s the truck returns.
        Host.Run(2.4f);
        Assert.False(owl.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(ladybug.GetComponent<Collider2D>().enabled);
        Assert.True(hare.GetComponent<Collider2D>().enabled);
        Assert.True(goat.GetComponent<Collider2D>().enabled);
        Assert.False(giraffe.GetComponent<Collider2D>().enabled);
        Assert.False(alligator.GetComponent<Collider2D>().enabled);
        Host.Run(0.5f);
        Assert.True(owl.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(owl.GetComponent<Collider2D>().enabled);
        Assert.False(owlTemplate.activeSelf);
        Host.Run(2f);
        Assert.True(giraffe.GetComponent<Collider2D>().enabled);
        Assert.True(alligator.GetComponent<Collider2D>().enabled);
        Assert.False(cloud.growingFlowers.GetComponent<SpriteRenderer>().enabled);
        Assert.False(truck.GetComponent<Collider2D>().enabled);
        Host.Run(1.5f);
        Assert.True(truck.GetComponent<Collider2D>().enabled);
        Assert.False(truck.musicBandGo.enabled);
        Assert.Equal(1f, AudioManager.instance.MusicAudioSource().volume);

        apple.SetActive(true);
        // Within 3 seconds, the apple ends up under the alligator with its collider off, and the
        // alligator has logged a second trigger.
        Assert.True(Host.RunUntil(() => apple.transform.parent == alligator.transform, 3f));
        Assert.False(apple.GetComponent<Collider2D>().enabled);
        Assert.Equal(2, Triggers(alligator).Length);

        // Two calls play the honk once but the engine twice.
        horn.PlayClip();
        horn.PlayClip();
        Assert.Equal(1, AudioSource.Log.Count(e => e.clip == "honk"));
        Assert.Equal(2, AudioSource.Log.Count(e => e.clip == "engine"));

        Assert.Equal(new[] { 2, 6 }, Enumerable.Range(0, 8).Where(i => doors.DorObj[i].activeSelf));
        GameManager.Instance.firstTimeDoorInt = 1;
        // With the door counter at 1, the door sound raises SFX pitch to 3, and it is back to 1
        // about 1.1 seconds later.
        doors.PlayDoorSound();
        Assert.Equal(3f, AudioManager.instance.SFXAudioSource().pitch);
        Host.Run(1.1f);
        Assert.Equal(1f, AudioManager.instance.SFXAudioSource().pitch);
        doors.DorClose();
        // After closing, the active doors are the current animation state and that state plus 4.
        int shown = GameManager.Instance.AnimationState;
        Assert.Equal(new[] { shown, shown + 4 }, Enumerable.Range(0, 8).Where(i => doors.DorObj[i].activeSelf));
    }

    [Fact]
    public void J16_RemindersAreScheduledForOneThreeSevenAndThirtyDays()
    {
        // Two reminders are scheduled on the first step. By 1.1 seconds there are four, with
        // delays of 1, 3, 7 and 30 days.
        Host.Layout("1- Home", () => Obj("Notifications").AddComponent<LocalPushNotfication>());
        Host.Step();
        Assert.Equal(2, GleyNotifications.Scheduled.Count);
        Host.Run(1.1f);
        Assert.Equal(new[] { 1, 3, 7, 30 }, GleyNotifications.Scheduled.Select(n => n.delay.Days));
    }
}
