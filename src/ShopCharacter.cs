/*
 * Runs the character-select and shop screen. It lines up every playable character along the z
 * axis, keeps a camera slowly drifting in and out in front of the highlighted one, and turns
 * horizontal mouse drags into moving that highlight. Purchases of characters, upgrade levels,
 * consumables, boxes, missions and currency packs all check the coin or bill balance kept in
 * GameData, write the new state back, save to disk, refresh GUIControllerGP and log an analytics
 * event. When a balance is short, a dialog offers the first currency pack in list order that
 * covers the price and passes the real-money purchase to the store bridge. Start calls Init, which
 * reloads per-character unlocks and levels and then starts coroutines that wait for PatternSystem
 * loading before filling in prices and entering the WaitInput, SelectDirection, MoveToCar loop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using System.IO;

public class ShopCharacter : MonoBehaviour
{
    /// <summary>
    /// Label written onto the no-ads and double-coins buttons once those purchases are owned; the
    /// Refund methods put a store price or white text back.
    /// </summary>
    public const string textPurchased = "DONE!";

    /// <summary>
    /// When ticked, Start wipes progress with ResetData before Init reads it back, so every
    /// character starts unlocked with large coin and bill balances.
    /// </summary>
    public bool reset;

    /// <summary>
    /// Instance used only for analytics logging; the store calls go through static members of the
    /// same bridge type instead.
    /// </summary>
    public AlleTro.Bridge bridge;

    /// <summary>
    /// Chooses the animation path: true drives characters through their AnimatorController
    /// component, false drives child Animator components directly in AnimatorIni and AnimatorRace.
    /// </summary>
    public bool charactersWithBones = false;
    public bool enemyWithBones = false;


    /// <summary>
    /// Gate for IdleSoundOn: while false, no idle sound is ever faded in, though IdleSoundOff still
    /// fades out any source that is already enabled.
    /// </summary>
    public bool playIdleSoundInStarterPlatform = false;

    /// <summary>
    /// Inspector entry for one playable character. price, priceType and priceText drive BuyCar and
    /// the locked-price label, while isUnLock and the three level fields are runtime copies of
    /// values saved in GameData and reloaded by Init.
    /// </summary>
    [Serializable]
    public class CharacterData
    {
        public GameObject player;
        public string name; //Nobre de la moto
        public int price;
        public PriceType priceType;
        public string priceText;

        /// <summary>
        /// SelectPlayer refuses a character while this is false; each change to it in this class is
        /// paired with GameData.SaveUnlockCar.
        /// </summary>
        public bool isUnLock;

        /// <summary>
        /// Number of upgrades bought for this character; it is also the index into nitroLevels for
        /// the price of the next one. The magnet and score levels below work the same way with
        /// their own arrays.
        /// </summary>
        public int nitroLevel;
        public int magnetLevel;
        public int multScoreLevel;
    }


    /// <summary>
    /// Currency of a price: Coin and Bill are spent from the saved balances, while Euros sends the
    /// purchase to the store and is only handled for characters in BuyCar.
    /// </summary>
    public enum PriceType { Coin, Bill, Euros };

    /// <summary>
    /// Kind of reward UseBox can grant: Coin and Bill add to the balances, the other three add to
    /// the consumable counts.
    /// </summary>
    public enum BoxItem { Impulse, Shield, FullMultiply, Coin, Bill };

    /// <summary>
    /// Result of UseBox, so the caller can show what was won and how many.
    /// </summary>
    public class BoxItemInfo
    {
        public BoxItem item;
        public int amount;
    }

    /// <summary>
    /// Order matters: the index is the selection index saved under SelectPlayer, it sets each
    /// character's z place in the line-up, and indices 2 and 3 are the ones tied to store products
    /// and to some analytics labels.
    /// </summary>
    public CharacterData[] players;
    /// <summary>
    /// Object placed behind the chosen character in StartEnemyAnimation; Awake renames it and
    /// disables its follow script until gameplay turns it on.
    /// </summary>
    public GameObject enemyFollow;

    /// <summary>
    /// Price and currency of one purchasable upgrade step or single item.
    /// </summary>
    [Serializable]
    public class ItemData
    {
        public int price;
        public PriceType priceType;
    }

    /// <summary>
    /// One entry per upgrade level: entry n is the price of going from level n to n + 1, so a
    /// character whose level equals the array length is fully upgraded.
    /// </summary>
    public ItemData[] nitroLevels;
    public ItemData[] magnetLevels;
    public ItemData[] multScoreLevels;

    public ItemData shield;
    /// <summary>
    /// Runtime consumable counts, loaded from GameData in Init and saved back on every change;
    /// UseBox compares them with GameController's consumibleItemsMax.
    /// </summary>
    private int shieldsOwned;

    public ItemData fullMultiply;
    private int fullMultiplysOwned;

    public ItemData box;

    public ItemData impulse;
    private int impulsesOwned;

    /// <summary>
    /// Indexed by absolute mission index, the group's first mission plus the position in the group,
    /// not by the position alone.
    /// </summary>
    public int[] missionPrice;

    /// <summary>
    /// Coins granted at once by FreeCoins on platforms other than iPhone and Android.
    /// </summary>
    public int freeCoins;

    /// <summary>
    /// Coin amounts of the three coin packs, matched by position to the three pack ids in
    /// AskForCoinsPackage and BuyPackCoins, so the order must agree with those ids.
    /// </summary>
    public int[] buyCoinsAmount;

    /// <summary>
    /// Bill amounts of the three bill packs, matched by position to the ids in AskForBillsPackage
    /// and BuyPackBills.
    /// </summary>
    public int[] buyBillsAmount;


    /// <summary>
    /// Line-up spacing: character i sits at z = startPosZ - i * diffPosZ, so startPosZ 0 and
    /// diffPosZ 6 put character 2 at z = -12.
    /// </summary>
    public float startPosZ;
    public float diffPosZ;

    /// <summary>
    /// Flags set and cleared by other scripts through StartAnimation, EndAnimation and the enemy
    /// pair; this class only stores and reports them.
    /// </summary>
    private bool anim = false;
    private bool enemyAnim = false;


    /// <summary>
    /// Target volume for every idle fade-in, copied from the first character's AudioSource in Awake
    /// and applied to all characters.
    /// </summary>
    private float idleVolume;
    /// <summary>
    /// Volume change per frame during fades; with idleVolume 0.5 a fade-in takes about 25 frames.
    /// </summary>
    private float deltaIdleVolume = 0.02f;

    //Camera menu
    public float camRotX;
    /// <summary>
    /// Together with camRotX this fixes the camera's forward vector, which CamPos backs the camera
    /// away along.
    /// </summary>
    public float camRotY;
    /// <summary>
    /// camDistIni is the resting distance and camDistInc the half-width of the drift range, so 10
    /// and 1 make the camera drift between 9 and 11.
    /// </summary>
    public float camDistIni;
    public float camDistInc;
    /// <summary>
    /// Fixed height of the camera target point in CamPos, independent of the character's own y.
    /// </summary>
    public float camHeight;

    /// <summary>
    /// Controllers swapped onto children tagged IdleAnimIni: the intro one on the select screen and
    /// the race one when play starts.
    /// </summary>
    public RuntimeAnimatorController animacionIni;
    public RuntimeAnimatorController animacionRace;

    /// <summary>
    /// While true, Update runs the drifting camera motion; StartAnimation turns it off for the
    /// race.
    /// </summary>
    private bool camSpring = true;
    private float camDist;
    private float camDistMax;
    private float camDistMin;
    private bool camCloser;
    /// <summary>
    /// Time of the last distance change; CamSpring reverses direction once the distance has rested
    /// at a limit for maxTime seconds after this.
    /// </summary>
    private float camUpdateTime;

    /// <summary>
    /// indexSelect is the character currently shown, selecCorrect the last one confirmed by
    /// SelectPlayer and saved. They differ while the player browses a locked character.
    /// </summary>
    private int indexSelect;
    private int selecCorrect;
    /// <summary>
    /// Mouse position at button press, the origin SelectDirection measures drag distance from.
    /// </summary>
    private Vector3 getMousePos;
    private string getKey;
    /// <summary>
    /// Shared by the input coroutines and CamSpring: true while a gesture is handled or the camera
    /// is gliding to a new character, and while true CamSpring changes camDist without writing the
    /// camera position.
    /// </summary>
    private bool input;

    /// <summary>
    /// Set true just before a store purchase is started from this class; nothing here sets it back
    /// to false.
    /// </summary>
    [HideInInspector]
    public bool buying = false;

    /// <summary>
    /// Set in Awake; other scripts and this class's own Use methods reach the component through it.
    /// </summary>
    public static ShopCharacter instance = null;

    /// <summary>
    /// Writes defaults straight to GameData without touching the runtime copies, so Init has to run
    /// afterwards to pick them up. Only the per-character writes use the loop index; the rest write
    /// the same keys with the same values on each pass.
    /// </summary>
    private void ResetData(bool resetPlayers, bool resetItems, bool coins, bool noAds, bool coinsx2)
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (resetPlayers)
            {
                // Saves every character as unlocked and sets the high score to zero.
                GameData.SaveUnlockCar(true, i);
                GameData.SaveHighScore(0);
            }

            if (resetItems)
            {
                GameData.SaveNitroLevel(0, i);
                GameData.SaveMagnetLevel(0, i);
                GameData.SaveMultScoreLevel(0, i);

                // Consumables restart at 5 impulses, 5 shields and no full multiplies.
                GameData.SaveImpulses(5);
                GameData.SaveShields(5);
                GameData.SaveFullMultiplys(0);
            }

            if (coins)
            {
                // Sets the balances to fixed amounts rather than adding to them.
                GameData.SaveCoin(100000);
                GameData.SaveBill(200000);
            }

            if (noAds)
            {
                GameData.SaveNoAds(false);
            }

            if (coinsx2)
            {
                GameData.SaveCoinsx2(false);
            }

        }

    }



    /// <summary>
    /// Character 0 is always unlocked and that unlock is saved at once, so a fresh save always has
    /// a selectable character; every other character takes its saved flag.
    /// </summary>
    private void InitUnlock(int nplayer)
    {
        if (nplayer == 0)
        {
            players[nplayer].isUnLock = true;
            GameData.SaveUnlockCar(true, nplayer);
            GameData.SaveToDisk();
        }
        else
        {
            players[nplayer].isUnLock = GameData.LoadUnlockCar(nplayer);
        }
    }

    /// <summary>
    /// Copies the saved level into the runtime data, which the Upgrade methods check against the
    /// array length.
    /// </summary>
    private void InitNitro(int nplayer)
    {
        players[nplayer].nitroLevel = GameData.LoadNitroLevel(nplayer);
    }

    private void InitMagnet(int nplayer)
    {
        players[nplayer].magnetLevel = GameData.LoadMagnetLevel(nplayer);
    }

    private void InitMultScore(int nplayer)
    {
        players[nplayer].multScoreLevel = GameData.LoadMultScoreLevel(nplayer);
    }

    /// <summary>
    /// These counts are shared, not per character; Init calls them inside its per-character loop,
    /// so each pass reloads the same value.
    /// </summary>
    private void InitShield()
    {
        shieldsOwned = GameData.LoadShields();
    }

    private void InitFullMultiply()
    {
        fullMultiplysOwned = GameData.LoadFullMultiplys();
    }

    private void InitImpulse()
    {
        impulsesOwned = GameData.LoadImpulses();
    }

    /// <summary>
    /// Awake runs before any Start, so instance is ready when other scripts' Start methods read it.
    /// Every idle sound starts disabled so IdleSoundOn can fade one in from silence.
    /// </summary>
    void Awake()
    {

        instance = this;
        InitEnemyFollow();

        foreach (CharacterData character in players)
        {
            character.player.GetComponent<AudioSource>().enabled = false;
        }
        // Needs at least one character; the first one's volume becomes the fade-in target for all
        // of them.
        idleVolume = players[0].player.GetComponent<AudioSource>().volume;
    }


    void Start()
    {
        // Reset happens before Init so Init reads the reset values rather than the old ones.
        if (reset)
            ResetData(true, true, true, false, false);

        Init();
    }



    /// <summary>
    /// Places only the saved character in front of the score camera, using the same height and z
    /// formula as Init, and points the score camera at it.
    /// </summary>
    public void ShowCarOnScore()
    {

        // PlayerPrefs.GetInt returns 0 when the key is missing, so a first run shows character 0.
        indexSelect = selecCorrect = PlayerPrefs.GetInt("SelectPlayer");

        Controller player = players[selecCorrect].player.GetComponent<Controller>();

        AnimatorIni(selecCorrect, 1f);

        float posX = 0f;
        // Local y is the top of the character's box minus 1.2: a box centre y of 0.5 and height 2
        // give 0.5 + 1 - 1.2 = 0.3.
        float posY = (player.GetBoxCenter().y + player.GetBoxSize().y / 2f) - 1.2f;




        float posZ = startPosZ - (selecCorrect * diffPosZ);

        player.transform.localPosition = new Vector3(posX, posY, posZ);
        player.transform.localRotation = Quaternion.Euler(0, 0, 0);

        // Restarts the drift range around camDistIni so CamPos starts from the resting distance.
        camDist = camDistIni;
        camDistMax = camDist + camDistInc;
        camDistMin = camDist - camDistInc;

        GUIControllerGP.instance.cameraScore.transform.localRotation = Quaternion.Euler(camRotX, camRotY, 0);

        // The rotation has to be set first, because CamPos reads cam.forward to back the camera
        // away from the character.
        GUIControllerGP.instance.cameraScore.transform.position = CamPos(GUIControllerGP.instance.cameraScore.transform);

        GUIControllerGP.instance.cameraScore.SetActive(true);

    }

    /// <summary>
    /// Rebuilds the line-up from saved data and starts three coroutines that each wait for
    /// PatternSystem loading. It is public and resets camSpring and both selection indices on each
    /// call, so calling it again also restarts the select loop after StartAnimation stopped it.
    /// </summary>
    public void Init()
    {


        camSpring = true;

        indexSelect = selecCorrect = PlayerPrefs.GetInt("SelectPlayer");


        for (int i = 0; i < players.Length; i++)
        {
            Controller player = players[i].player.GetComponent<Controller>();
            // The gameplay Controller stays off on the select screen; only its box centre and size
            // are read here.
            player.enabled = false;

            players[i].player.SetActive(true);

            AnimatorIni(i, 1f);

            // Reads the flag through the static instance rather than this; both refer to the same
            // component once Awake has run.
            if (ShopCharacter.instance.charactersWithBones)
            {
                players[i].player.GetComponent<AnimatorController>().Resume();
                players[i].player.GetComponent<AnimatorController>().SetPlayerId(i);
                players[i].player.GetComponent<AnimatorController>().PlayerIdle();
            }

            float posX = 0f;
            float posY = (player.GetBoxCenter().y + player.GetBoxSize().y / 2f) - 1.2f;

            float posZ = startPosZ - (i * diffPosZ);

            players[i].player.transform.localPosition = new Vector3(posX, posY, posZ);
            players[i].player.transform.localRotation = Quaternion.Euler(0, 0, 0);

            InitUnlock(i);
            InitNitro(i);
            InitMagnet(i);
            InitMultScore(i);

            InitShield();
            InitFullMultiply();
            InitImpulse();

        }

        camDist = camDistIni;
        camDistMax = camDist + camDistInc;
        camDistMin = camDist - camDistInc;

        // As in ShowCarOnScore, rotation is set before CamPos uses the camera's forward vector.
        CameraFollow.instace.transform.localRotation = Quaternion.Euler(camRotX, camRotY, 0);
        CameraFollow.instace.transform.position = CamPos(CameraFollow.instace.transform);



        // SetItemsCost and InitSingleUseItemsCost fill in prices once loading finishes, and
        // WaitInput begins the select loop.
        StartCoroutine(SetItemsCost());
        StartCoroutine(InitSingleUseItemsCost());
        StartCoroutine(WaitInput());

    }

    /// <summary>
    /// Fades in the highlighted character's idle sound and fades out every other one, starting one
    /// coroutine per character on each call.
    /// </summary>
    private void UpdateIdleSounds()
    {


        for (int i = 0; i < players.Length; i++)
        {
            if (i == indexSelect)
            {
                StartCoroutine(IdleSoundOn(i));
            }
            else
            {
                StartCoroutine(IdleSoundOff(i));
            }
        }
    }

    /// <summary>
    /// Fades from 0 to idleVolume by deltaIdleVolume per frame. It does nothing when the source is
    /// already enabled, so repeated calls for the same highlighted character do not restart the
    /// sound.
    /// </summary>
    private IEnumerator IdleSoundOn(int nplayer) //Only use in platform shop!
    {
        AudioSource idle = players[nplayer].player.GetComponent<AudioSource>();

        if (!idle.enabled && playIdleSoundInStarterPlatform)
        {
            idle.volume = 0f;
            idle.enabled = true;

            while (idle.volume < idleVolume)
            {
                idle.volume += deltaIdleVolume;
                // While time is paused the step waits for the fixed-update point instead of the
                // next frame; the same choice recurs in every coroutine below.
                if (Time.timeScale == 0f)
                {
                    yield return new WaitForFixedUpdate();
                }
                else
                {
                    yield return 0;
                }
            }

            // Sets the exact target because the last step can pass it, e.g. a target of 0.51 ends
            // at 0.52 after 26 steps of 0.02.
            idle.volume = idleVolume;
        }
    }

    /// <summary>
    /// Fades an enabled source to zero and then disables it, leaving it in the state IdleSoundOn
    /// needs before it will play again.
    /// </summary>
    private IEnumerator IdleSoundOff(int nplayer) //Only use in platform shop!
    {
        AudioSource idle = players[nplayer].player.GetComponent<AudioSource>();

        if (idle.enabled)
        {
            while (idle.volume > 0)
            {
                idle.volume -= deltaIdleVolume;

                if (Time.timeScale == 0f)
                {
                    yield return new WaitForFixedUpdate();
                }
                else
                {
                    yield return 0;
                }
            }

            idle.enabled = false;

        }

    }

    void Update()
    {
        CamSpring();
    }

    /// <summary>
    /// Moves the camera distance by speed per frame toward camDistMin while camCloser is set,
    /// otherwise toward camDistMax, and flips direction after it has rested at a limit for maxTime
    /// seconds.
    /// </summary>
    private void CamSpring()
    {
        if (camSpring)
        {
            // The step shrinks as pixelSize grows; with pixelSize 0.001 it is 0.7 units per frame.
            float speed = 0.0007f / GameController.instace.pixelSize;
            float maxTime = 2f;

            if (camCloser)
            {
                // The test is made before the step, so the distance can pass the limit by up to
                // one step before it stops.
                if (camDist > camDistMin)
                {
                    camDist -= speed;

                    //Si partes del input no aplicas la posición de la cámara porque no estarà pillando los transform settings
                    if (!input)
                    {
                        CameraFollow.instace.transform.position = CamPos(CameraFollow.instace.transform);
                    }
                    // The timestamp is refreshed on every step, so the maxTime wait counts from
                    // the last movement.
                    camUpdateTime = Time.time;
                }
                else if (Time.time - camUpdateTime > maxTime)
                {
                    camCloser = false;
                }

            }
            else
            {
                if (camDist < camDistMax)
                {
                    camDist += speed;
                    if (!input)
                    {
                        CameraFollow.instace.transform.position = CamPos(CameraFollow.instace.transform);
                    }
                    camUpdateTime = Time.time;
                }
                else if (Time.time - camUpdateTime > maxTime)
                {
                    camCloser = true;
                }
            }
        }

    }

    /// <summary>
    /// Camera position: the shown character's x and z at height camHeight, moved back camDist along
    /// the camera's forward vector. With forward (0, 0, 1), camDist 10 and a character at z -12,
    /// the result is (x, camHeight, -22).
    /// </summary>
    private Vector3 CamPos(Transform cam)
    {
        return new Vector3(players[indexSelect].player.transform.position.x, camHeight, players[indexSelect].player.transform.position.z) - cam.forward * camDist;
    }

    /// <summary>
    /// Commits the browsed character only if it is unlocked, saving it to PlayerPrefs; for a locked
    /// one it returns false and leaves the confirmed character as it was.
    /// </summary>
    public bool SelectPlayer()
    {

        if (players[indexSelect].isUnLock == true)
        {
            if (indexSelect != selecCorrect)
            {
                selecCorrect = indexSelect;
                PlayerPrefs.SetInt("SelectPlayer", selecCorrect);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Spends coins or bills on the browsed character, or starts a store purchase for a Euros
    /// price. With too little money it opens the pack offer instead.
    /// </summary>
    public void BuyCar()
    {
        if (players[indexSelect].priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= players[indexSelect].price)
            {

                // The balance is read again from GameData for both the subtraction and the label,
                // so the label shows the saved value.
                GameData.SaveCoin(GameData.LoadCoin() - players[indexSelect].price);
                GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
                players[indexSelect].isUnLock = true;
                GameData.SaveUnlockCar(true, indexSelect);
                GUIControllerGP.instance.ShowCarCost(false);

                SoundManager.instance.PlayingSound("BuyClic", false, new Vector3());

                bridge.logEventGoogleAnalytics("Player Purchased", "02");

                GameData.SaveToDisk();
            }
            else
            {
                AskForCoinsPackage(players[indexSelect].price);
            }

        }
        else if (players[indexSelect].priceType == PriceType.Bill)
        {
            if (GameData.LoadBill() >= players[indexSelect].price)
            {

                GameData.SaveBill(GameData.LoadBill() - players[indexSelect].price);
                GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
                players[indexSelect].isUnLock = true;
                GameData.SaveUnlockCar(true, indexSelect);
                GUIControllerGP.instance.ShowCarCost(false);

                SoundManager.instance.PlayingSound("BuyClic", false, new Vector3());

                // On the bill path only indices 2 and 3 have analytics labels; other bill-priced
                // characters unlock without an event.
                if (indexSelect == 2)
                {
                    bridge.logEventGoogleAnalytics("Player Purchased", "03");
                }
                else if (indexSelect == 3)
                {
                    bridge.logEventGoogleAnalytics("Player Purchased", "04");
                }

                GameData.SaveToDisk();
            }
            else
            {
                AskForBillsPackage(players[indexSelect].price);
            }
        }
        else if (players[indexSelect].priceType == PriceType.Euros)
        {

            // Unlocking does not happen here; only the purchase request is sent, with the product
            // id that AppEventHandler returns for this index.
            buying = true;

            AlleTro.Bridge.buyProduct(AppEventHandler.GetPlayerId(indexSelect));
        }
    }

    /// <summary>
    /// Marks a character unlocked without charging and saves. The analytics label follows
    /// indexSelect, the browsed character, not index.
    /// </summary>
    public void UnlockCar(int index)
    {
        players[index].isUnLock = true;

        GameData.SaveUnlockCar(true, index);

        GUIControllerGP.instance.ShowCarCost(false);

        SoundManager.instance.PlayingSound("BuyClic", false, new Vector3());

        GameData.SaveToDisk();

        if (indexSelect == 2)
        {
            bridge.logEventGoogleAnalytics("Player Purchased", "03");
        }
        else if (indexSelect == 3)
        {
            bridge.logEventGoogleAnalytics("Player Purchased", "04");
        }

    }

    public void BuyMission(int nMission)
    {
        // nMission is relative to the current group: with GetFirstMissionInGroup returning 6 and
        // nMission 2, mission 8 is bought and logged as Mission: 9.
        int missionIndex = Missions.instance.GetFirstMissionInGroup() + nMission;

        if (GameData.LoadCoin() >= missionPrice[missionIndex])
        {
            GameData.SaveCoin(GameData.LoadCoin() - missionPrice[missionIndex]);
            GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
            GameData.SaveMissionDone(missionIndex, true);
            GUIControllerGP.instance.UpdateMissions();
            SoundManager.instance.PlayingSound("BuyClic", false, new Vector3());

            bridge.logEventGoogleAnalytics("Mission Purchased", "Mission: " + (missionIndex + 1));

            GameData.SaveToDisk();
        }
        else
        {
            // The missing amount is computed inside AskForCoinsPackage from the full mission price
            // and the current balance.
            AskForCoinsPackage(missionPrice[missionIndex]);
        }
    }

    /// <summary>
    /// Offers the first coin pack, in list order, whose amount plus the current balance covers
    /// price. With price 1000, balance 300 and amounts 500, 2000 and 5000, 800 falls short and 2300
    /// covers, so pack 1 is offered with 700 reported missing. When no pack covers the price,
    /// nothing is shown.
    /// </summary>
    private void AskForCoinsPackage(int price)
    {

        int coinMissing = price - GameData.LoadCoin();

        // Position i here must match buyCoinsAmount[i] and the matching branch in BuyPackCoins.
        string[] packCoinsIds = new string[] { "com.alletro.cartoondirtbikerunner.stackofcoins", "com.alletro.cartoondirtbikerunner.pileofcoins", "com.alletro.cartoondirtbikerunner.vaultofcoins" };

        for (int i = 0; i < buyCoinsAmount.Length; i++)
        {
            if (GameData.LoadCoin() + buyCoinsAmount[i] >= price)
            {
                // The dialog text includes the store's localized price, so it is shown only when
                // the store is loaded and connected; otherwise a store load is started and a plain
                // message shows the missing amount.
                if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
                {
                    // Translated term pieces are stitched around the missing amount, the pack size
                    // and the localized price.
                    AlleTro.Dialog dialog = AlleTro.Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_03"),
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_04") +
                        coinMissing +
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_05") +
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_06") +
                        buyCoinsAmount[i] +
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_07") +
                        AlleTro.Bridge.getProductLocalizedPrice(packCoinsIds[i]) +
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_08"),
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"),
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));

                    // The chosen id is saved so OnBuyMoreCoinsDialogComplete can buy it when the
                    // dialog closes, after this method has returned.
                    GameData.SavePackageToBuy(packCoinsIds[i]);


                    dialog.OnComplete += OnBuyMoreCoinsDialogComplete;
                }
                else
                {
                    AlleTro.Bridge.loadStore();
                    AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_15"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_16") + coinMissing + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_17") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_18"));
                }



                // Stops at the first covering pack, so at most one offer appears per call.
                break;
            }
        }

    }

    /// <summary>
    /// Bill version of AskForCoinsPackage with its own texts and pack ids and the same
    /// first-covering-pack rule; unlike the coin one it is public.
    /// </summary>
    public void AskForBillsPackage(int price)
    {

        int coinMissing = price - GameData.LoadBill();

        string[] packBillsIds = new string[] { "com.alletro.cartoondirtbikerunner.bunchofnuts", "com.alletro.cartoondirtbikerunner.heapofnuts", "com.alletro.cartoondirtbikerunner.crateofnuts" };

        for (int i = 0; i < buyBillsAmount.Length; i++)
        {
            if (GameData.LoadBill() + buyBillsAmount[i] >= price)
            {
                if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
                {
                    AlleTro.Dialog dialog = AlleTro.Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_09"),
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_10") +
                        coinMissing +
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_11") +
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_12") +
                        buyBillsAmount[i] +
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_13") +
                        AlleTro.Bridge.getProductLocalizedPrice(packBillsIds[i]) +
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_14"),
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"),
                        Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));

                    GameData.SavePackageToBuy(packBillsIds[i]);

                    // Uses the coin dialog's callback, which works for bills too because the
                    // product id comes from the saved package, not from the currency.
                    dialog.OnComplete += OnBuyMoreCoinsDialogComplete;
                }
                else
                {
                    AlleTro.Bridge.loadStore();
                    AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_19"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_20") + coinMissing + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_21") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_22"));

                       
                }



                break;
            }
        }

    }

    /// <summary>
    /// Runs when a pack dialog closes; a true result buys the package the Ask methods saved.
    /// </summary>
    void OnBuyMoreCoinsDialogComplete(bool result)
    {
        if (result)
        {
            instance.buying = true;
            AlleTro.Bridge.buyProduct(GameData.LoadPackageToBuy());
        }
    }

    /// <summary>
    /// Buys the next nitro level for the browsed character and returns true only on a purchase. The
    /// price comes from nitroLevels at the saved level: with five entries and level 2 it pays entry
    /// 2 and moves to level 3.
    /// </summary>
    public bool UpgradeNitro()
    {
        int itemLevel = GameData.LoadNitroLevel(indexSelect);

        // A fully upgraded character has a level equal to the array length; clamping keeps the
        // price lookup in range, while the level test below keeps the purchase from happening.
        if (itemLevel >= nitroLevels.Length)
        {
            itemLevel = nitroLevels.Length - 1;
        }


        if (nitroLevels[itemLevel].priceType == PriceType.Coin)
        {
            // Both funds and a level below the array length are needed; with funds but no room the
            // method falls through and returns false.
            if (GameData.LoadCoin() >= nitroLevels[itemLevel].price && players[indexSelect].nitroLevel < nitroLevels.Length)
            {
                GameData.SaveCoin(GameData.LoadCoin() - nitroLevels[itemLevel].price);
                GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
                players[indexSelect].nitroLevel++;
                GameData.SaveNitroLevel(players[indexSelect].nitroLevel, indexSelect);
                // Restarts the price coroutine so the button shows the next level's price.
                StartCoroutine(SetItemsCost());
                GameData.SaveToDisk();

                // The first four indices each have their own analytics label; other indices
                // upgrade without an event.
                if (indexSelect == 0)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 01" + " - Level: " + players[indexSelect].nitroLevel);
                }
                else if (indexSelect == 1)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 02" + " - Level: " + players[indexSelect].nitroLevel);
                }
                else if (indexSelect == 2)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 03" + " - Level: " + players[indexSelect].nitroLevel);
                }
                else if (indexSelect == 3)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 04" + " - Level: " + players[indexSelect].nitroLevel);
                }


                return true;
            }
            else if (GameData.LoadCoin() < nitroLevels[itemLevel].price)
            {
                AskForCoinsPackage(nitroLevels[itemLevel].price);
            }

        }
        else if (nitroLevels[itemLevel].priceType == PriceType.Bill)
        {
            if (GameData.LoadBill() >= nitroLevels[itemLevel].price && players[indexSelect].nitroLevel < nitroLevels.Length)
            {
                GameData.SaveBill(GameData.LoadBill() - nitroLevels[itemLevel].price);
                GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
                players[indexSelect].nitroLevel++;
                GameData.SaveNitroLevel(players[indexSelect].nitroLevel, indexSelect);
                StartCoroutine(SetItemsCost());
                GameData.SaveToDisk();

                if (indexSelect == 0)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 01" + " - Level: " + players[indexSelect].nitroLevel);
                }
                else if (indexSelect == 1)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 02" + " - Level: " + players[indexSelect].nitroLevel);
                }
                else if (indexSelect == 2)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 03" + " - Level: " + players[indexSelect].nitroLevel);
                }
                else if (indexSelect == 3)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Player: 04" + " - Level: " + players[indexSelect].nitroLevel);
                }

                return true;
            }
            else if (GameData.LoadBill() < nitroLevels[itemLevel].price)
            {
                AskForBillsPackage(nitroLevels[itemLevel].price);
            }
        }

        return false;
    }

    /// <summary>
    /// Same flow as UpgradeNitro, over magnetLevels and the saved magnet level.
    /// </summary>
    public bool UpgradeMagnet()
    {
        int itemLevel = GameData.LoadMagnetLevel(indexSelect);

        if (itemLevel >= magnetLevels.Length)
        {
            itemLevel = magnetLevels.Length - 1;
        }


        if (magnetLevels[itemLevel].priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= magnetLevels[itemLevel].price && players[indexSelect].magnetLevel < magnetLevels.Length)
            {
                GameData.SaveCoin(GameData.LoadCoin() - magnetLevels[itemLevel].price);
                GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
                players[indexSelect].magnetLevel++;
                GameData.SaveMagnetLevel(players[indexSelect].magnetLevel, indexSelect);
                StartCoroutine(SetItemsCost());
                GameData.SaveToDisk();

                if (indexSelect == 0)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 01" + " - Level: " + players[indexSelect].magnetLevel);
                }
                else if (indexSelect == 1)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 02" + " - Level: " + players[indexSelect].magnetLevel);
                }
                else if (indexSelect == 2)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 03" + " - Level: " + players[indexSelect].magnetLevel);
                }
                else if (indexSelect == 3)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 04" + " - Level: " + players[indexSelect].magnetLevel);
                }

                return true;
            }
            else if (GameData.LoadCoin() < magnetLevels[itemLevel].price)
            {
                AskForCoinsPackage(magnetLevels[itemLevel].price);
            }

        }
        else if (magnetLevels[itemLevel].priceType == PriceType.Bill)
        {
            if (GameData.LoadBill() >= magnetLevels[itemLevel].price && players[indexSelect].magnetLevel < magnetLevels.Length)
            {
                GameData.SaveBill(GameData.LoadBill() - magnetLevels[itemLevel].price);
                GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
                players[indexSelect].magnetLevel++;
                GameData.SaveMagnetLevel(players[indexSelect].magnetLevel, indexSelect);
                StartCoroutine(SetItemsCost());
                GameData.SaveToDisk();


                if (indexSelect == 0)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 01" + " - Level: " + players[indexSelect].magnetLevel);
                }
                else if (indexSelect == 1)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 02" + " - Level: " + players[indexSelect].magnetLevel);
                }
                else if (indexSelect == 2)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 03" + " - Level: " + players[indexSelect].magnetLevel);
                }
                else if (indexSelect == 3)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Player: 04" + " - Level: " + players[indexSelect].magnetLevel);
                }


                return true;
            }
            else if (GameData.LoadBill() < magnetLevels[itemLevel].price)
            {
                AskForBillsPackage(magnetLevels[itemLevel].price);
            }
        }

        return false;
    }

    /// <summary>
    /// Same flow as UpgradeNitro, over multScoreLevels; analytics names this upgrade ScoreX2.
    /// </summary>
    public bool UpgradeMultScore()
    {
        int itemLevel = GameData.LoadMultScoreLevel(indexSelect);

        if (itemLevel >= multScoreLevels.Length)
        {
            itemLevel = multScoreLevels.Length - 1;
        }


        if (multScoreLevels[itemLevel].priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= multScoreLevels[itemLevel].price && players[indexSelect].multScoreLevel < multScoreLevels.Length)
            {
                GameData.SaveCoin(GameData.LoadCoin() - multScoreLevels[itemLevel].price);
                GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
                players[indexSelect].multScoreLevel++;
                GameData.SaveMultScoreLevel(players[indexSelect].multScoreLevel, indexSelect);
                StartCoroutine(SetItemsCost());
                GameData.SaveToDisk();

                if (indexSelect == 0)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 01" + " - Level: " + players[indexSelect].multScoreLevel);
                }
                else if (indexSelect == 1)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 02" + " - Level: " + players[indexSelect].multScoreLevel);
                }
                else if (indexSelect == 2)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 03" + " - Level: " + players[indexSelect].multScoreLevel);
                }
                else if (indexSelect == 3)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 04" + " - Level: " + players[indexSelect].multScoreLevel);
                }

                return true;
            }
            else if (GameData.LoadCoin() < multScoreLevels[itemLevel].price)
            {
                AskForCoinsPackage(multScoreLevels[itemLevel].price);
            }

        }
        else if (multScoreLevels[itemLevel].priceType == PriceType.Bill)
        {
            if (GameData.LoadBill() >= multScoreLevels[itemLevel].price && players[indexSelect].multScoreLevel < multScoreLevels.Length)
            {
                GameData.SaveBill(GameData.LoadBill() - multScoreLevels[itemLevel].price);
                GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
                players[indexSelect].multScoreLevel++;
                GameData.SaveMultScoreLevel(players[indexSelect].multScoreLevel, indexSelect);
                StartCoroutine(SetItemsCost());
                GameData.SaveToDisk();

                if (indexSelect == 0)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 01" + " - Level: " + players[indexSelect].multScoreLevel);
                }
                else if (indexSelect == 1)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 02" + " - Level: " + players[indexSelect].multScoreLevel);
                }
                else if (indexSelect == 2)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 03" + " - Level: " + players[indexSelect].multScoreLevel);
                }
                else if (indexSelect == 3)
                {
                    bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Player: 04" + " - Level: " + players[indexSelect].multScoreLevel);
                }

                return true;
            }
            else if (GameData.LoadBill() < multScoreLevels[itemLevel].price)
            {
                AskForBillsPackage(multScoreLevels[itemLevel].price);
            }
        }

        return false;
    }

    /// <summary>
    /// Only takes payment; the reward comes from a separate UseBox call. Paying goes through
    /// AddCoins or AddBills with a negative amount, which also saves and refreshes the label.
    /// </summary>
    public bool BuyBox()
    {
        if (box.priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= box.price)
            {
                AddCoins(-box.price);
                bridge.logEventGoogleAnalytics("Item Bought", "Box");
                return true;
            }
            else if (GameData.LoadCoin() < box.price)
            {
                AskForCoinsPackage(box.price);
            }
        }
        else if (box.priceType == PriceType.Bill)
        {
            if (GameData.LoadBill() >= box.price)
            {
                AddBills(-box.price);
                bridge.logEventGoogleAnalytics("Item Bought", "Box");
                return true;
            }
            else if (GameData.LoadBill() < box.price)
            {
                AskForBillsPackage(box.price);
            }
        }

        return false;
    }

    /// <summary>
    /// Rolls a reward and grants it at once. num picks the kind: 0 to 24 shield, 25 to 39 impulse,
    /// 40 to 54 full multiply, 55 to 89 coins, 90 to 99 bills. amount then picks one of five tiers.
    /// </summary>
    public BoxItemInfo UseBox()
    {
        // The box count is kept, and saved, only while a mission with that key is active.
        if (Missions.instance.IsMissionKeyActive("USE_MAGIC_BOX"))
        {
            Missions.instance.totalMagicBoxes++;
            GameData.SaveTotalMagicBoxes(Missions.instance.totalMagicBoxes);
            GameData.SaveToDisk();
        }

        BoxItemInfo itemInfo = new BoxItemInfo();

        // Random.Range with int bounds leaves out the upper bound, so both rolls run from 0 to 99.
        int num = UnityEngine.Random.Range(0, 100);
        int amount = UnityEngine.Random.Range(0, 100);

        // A kind already at consumibleItemsMax falls through to the next test: num 10 with shields
        // at the cap gives an impulse, or a full multiply if impulses are capped too, or coins if
        // all three are. The cap is checked before adding, so a count one below it can end four
        // above it.
        if (num < 25 && shieldsOwned < GameController.instace.consumibleItemsMax)
        {
            itemInfo.item = BoxItem.Shield;
            // Tier odds are 35% for 1, 35% for 2, 15% for 3, 10% for 4 and 5% for 5; the impulse
            // and full-multiply branches use the same bands.
            if (amount < 35)
            {
                itemInfo.amount = 1;
            }
            else if (amount < 70)
            {
                itemInfo.amount = 2;
            }
            else if (amount < 85)
            {
                itemInfo.amount = 3;
            }
            else if (amount < 95)
            {
                itemInfo.amount = 4;
            }
            else
            {
                itemInfo.amount = 5;
            }

            AddShields(itemInfo.amount);
        }
        else if (num < 40 && impulsesOwned < GameController.instace.consumibleItemsMax)
        {
            itemInfo.item = BoxItem.Impulse;

            if (amount < 35)
            {
                itemInfo.amount = 1;
            }
            else if (amount < 70)
            {
                itemInfo.amount = 2;
            }
            else if (amount < 85)
            {
                itemInfo.amount = 3;
            }
            else if (amount < 95)
            {
                itemInfo.amount = 4;
            }
            else
            {
                itemInfo.amount = 5;
            }

            AddImpulses(itemInfo.amount);

        }
        else if (num < 55 && fullMultiplysOwned < GameController.instace.consumibleItemsMax)
        {
            itemInfo.item = BoxItem.FullMultiply;

            if (amount < 35)
            {
                itemInfo.amount = 1;
            }
            else if (amount < 70)
            {
                itemInfo.amount = 2;
            }
            else if (amount < 85)
            {
                itemInfo.amount = 3;
            }
            else if (amount < 95)
            {
                itemInfo.amount = 4;
            }
            else
            {
                itemInfo.amount = 5;
            }

            AddFullMultiplys(itemInfo.amount);

        }
        else if (num < 90)
        {
            itemInfo.item = BoxItem.Coin;

            // Same bands as the consumables, paying 50, 200, 600, 1500 or 3000 coins.
            if (amount < 35)
            {
                itemInfo.amount = 50;
            }
            else if (amount < 70)
            {
                itemInfo.amount = 200;
            }
            else if (amount < 85)
            {
                itemInfo.amount = 600;
            }
            else if (amount < 95)
            {
                itemInfo.amount = 1500;
            }
            else
            {
                itemInfo.amount = 3000;
            }

            AddCoins(itemInfo.amount);

        }
        else
        {
            itemInfo.item = BoxItem.Bill;

            // Same bands again, paying 1, 3, 5, 7 or 10 bills.
            if (amount < 35)
            {
                itemInfo.amount = 1;
            }
            else if (amount < 70)
            {
                itemInfo.amount = 3;
            }
            else if (amount < 85)
            {
                itemInfo.amount = 5;
            }
            else if (amount < 95)
            {
                itemInfo.amount = 7;
            }
            else
            {
                itemInfo.amount = 10;
            }

            AddBills(itemInfo.amount);
        }


        return itemInfo;
    }

    /// <summary>
    /// Used by UseBox grants; saves before updating the label.
    /// </summary>
    private void AddImpulses(int amount)
    {
        impulsesOwned += amount;
        GameData.SaveImpulses(impulsesOwned);
        GameData.SaveToDisk();
        GUIControllerGP.instance.SetImpulseAmount(impulsesOwned);
    }

    /// <summary>
    /// Buys one impulse with the same currency branching as the other single-item purchases;
    /// returns false for a Euros price or a short balance.
    /// </summary>
    public bool BuyImpulse()
    {
        if (impulse.priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= impulse.price)
            {
                GameData.SaveCoin(GameData.LoadCoin() - impulse.price);
                GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
                impulsesOwned++;
                GameData.SaveImpulses(impulsesOwned);
                GUIControllerGP.instance.SetImpulseAmount(impulsesOwned);
                GameData.SaveToDisk();

                bridge.logEventGoogleAnalytics("Item Bought", "Impulse", "Owned: " + impulsesOwned);

                return true;
            }
            else if (GameData.LoadCoin() < impulse.price)
            {
                AskForCoinsPackage(impulse.price);
            }
        }
        else if (impulse.priceType == PriceType.Bill)
        {
            if (GameData.LoadBill() >= impulse.price)
            {
                GameData.SaveBill(GameData.LoadBill() - impulse.price);
                GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
                impulsesOwned++;
                GameData.SaveImpulses(impulsesOwned);
                GUIControllerGP.instance.SetImpulseAmount(impulsesOwned);
                GameData.SaveToDisk();

                bridge.logEventGoogleAnalytics("Item Bought", "Impulse", "Owned: " + impulsesOwned);

                return true;
            }
            else if (GameData.LoadBill() < impulse.price)
            {
                AskForBillsPackage(impulse.price);
            }
        }

        return false;
    }

    /// <summary>
    /// Spends one impulse if any are owned and returns whether it did. The mission tally rises only
    /// while an impulse mission is active and is not saved here.
    /// </summary>
    public bool UseImpulse()
    {
        // Goes through the static instance, which is this component after Awake.
        if (ShopCharacter.instance.GetImpulsesOwned() > 0)
        {
            bridge.logEventGoogleAnalytics("Item Used", "Impulse", "Owned: " + impulsesOwned);


            impulsesOwned--;
            GameData.SaveImpulses(impulsesOwned);
            GUIControllerGP.instance.SetImpulseAmount(impulsesOwned);
            GameData.SaveToDisk();

            if (Missions.instance.IsMissionKeyActive("USE_IMPULSE"))
            {
                Missions.instance.totalImpulses++;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Changes only the runtime count; the next buy, use or box grant saves whatever value is set
    /// here.
    /// </summary>
    public void SetImpulsesOwned(int num)
    {
        impulsesOwned = num;
    }

    public int GetImpulsesOwned()
    {
        return impulsesOwned;
    }

    private void AddShields(int amount)
    {
        shieldsOwned += amount;
        GameData.SaveShields(shieldsOwned);
        GameData.SaveToDisk();
        GUIControllerGP.instance.SetShieldAmount(shieldsOwned);
    }

    public bool BuyShield()
    {
        if (shield.priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= shield.price)
            {
                GameData.SaveCoin(GameData.LoadCoin() - shield.price);
                GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
                shieldsOwned++;
                GameData.SaveShields(shieldsOwned);
                GUIControllerGP.instance.SetShieldAmount(shieldsOwned);
                GameData.SaveToDisk();

                bridge.logEventGoogleAnalytics("Item Bought", "Shield", "Owned: " + shieldsOwned);

                return true;
            }
            else if (GameData.LoadCoin() < shield.price)
            {
                AskForCoinsPackage(shield.price);
            }
        }
        else if (shield.priceType == PriceType.Bill)
        {
            if (GameData.LoadBill() >= shield.price)
            {
                GameData.SaveBill(GameData.LoadBill() - shield.price);
                GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
                shieldsOwned++;
                GameData.SaveShields(shieldsOwned);
                GUIControllerGP.instance.SetShieldAmount(shieldsOwned);
                GameData.SaveToDisk();


                bridge.logEventGoogleAnalytics("Item Bought", "Shield", "Owned: " + shieldsOwned);

                return true;
            }
            else if (GameData.LoadBill() < shield.price)
            {
                AskForBillsPackage(shield.price);
            }
        }

        return false;
    }

    /// <summary>
    /// Like UseImpulse, except that during the tutorial it succeeds without spending a shield and
    /// only refreshes the label.
    /// </summary>
    public bool UseShield()
    {
        //Comprovar si aquesta en el tutorial
        if (GameController.instace.IsDoingTutorial())
        {
            // The count shown stays unchanged, since nothing is subtracted on this path.
            GUIControllerGP.instance.SetShieldAmount(shieldsOwned);
            return true;
        }

        if (ShopCharacter.instance.GetShieldsOwned() > 0)
        {
            bridge.logEventGoogleAnalytics("Item Used", "Shield", "Owned: " + shieldsOwned);

            shieldsOwned--;
            GameData.SaveShields(shieldsOwned);
            GUIControllerGP.instance.SetShieldAmount(shieldsOwned);
            GameData.SaveToDisk();

            if (Missions.instance.IsMissionKeyActive("USE_SHIELD"))
            {
                Missions.instance.totalShields++;
            }

            return true;
        }

        return false;
    }

    public void SetShieldsOwned(int num)
    {
        shieldsOwned = num;
    }

    public int GetShieldsOwned()
    {
        return shieldsOwned;
    }

    private void AddFullMultiplys(int amount)
    {
        fullMultiplysOwned += amount;
        GameData.SaveFullMultiplys(fullMultiplysOwned);
        GameData.SaveToDisk();
        GUIControllerGP.instance.SetFullMultiplyAmount(fullMultiplysOwned);
    }

    public bool BuyFullMultiply()
    {
        if (fullMultiply.priceType == PriceType.Coin)
        {
            if (GameData.LoadCoin() >= fullMultiply.price)
            {
                GameData.SaveCoin(GameData.LoadCoin() - fullMultiply.price);
                GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
                fullMultiplysOwned++;
                GameData.SaveFullMultiplys(fullMultiplysOwned);
                GUIControllerGP.instance.SetFullMultiplyAmount(fullMultiplysOwned);
                GameData.SaveToDisk();

                bridge.logEventGoogleAnalytics("Item Bought", "Full Multiply", "Owned: " + fullMultiplysOwned);

                return true;
            }
            else if (GameData.LoadCoin() < fullMultiply.price)
            {
                AskForCoinsPackage(fullMultiply.price);
            }
        }
        else if (fullMultiply.priceType == PriceType.Bill)
        {
            if (GameData.LoadBill() >= fullMultiply.price)
            {
                GameData.SaveBill(GameData.LoadBill() - fullMultiply.price);
                GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
                fullMultiplysOwned++;
                GameData.SaveFullMultiplys(fullMultiplysOwned);
                GUIControllerGP.instance.SetFullMultiplyAmount(fullMultiplysOwned);
                GameData.SaveToDisk();

                bridge.logEventGoogleAnalytics("Item Bought", "Full Multiply", "Owned: " + fullMultiplysOwned);

                return true;
            }
            else if (GameData.LoadBill() < fullMultiply.price)
            {
                AskForBillsPackage(fullMultiply.price);
            }
        }

        return false;
    }

    /// <summary>
    /// Spends one full multiply if any are owned; the mission tally rises only while a
    /// full-multiply mission is active.
    /// </summary>
    public bool UseFullMultiply()
    {
        if (ShopCharacter.instance.GetFullMultiplysOwned() > 0)
        {
            bridge.logEventGoogleAnalytics("Item Used", "Full Multiply", "Owned: " + fullMultiplysOwned);

            fullMultiplysOwned--;
            GameData.SaveFullMultiplys(fullMultiplysOwned);
            GUIControllerGP.instance.SetFullMultiplyAmount(fullMultiplysOwned);
            GameData.SaveToDisk();

            if (Missions.instance.IsMissionKeyActive("USE_FULLMULTIPLY"))
            {
                Missions.instance.totalFullMultiplys++;
            }

            return true;
        }

        return false;
    }

    public void SetFullMultiplysOwned(int num)
    {
        fullMultiplysOwned = num;
    }

    public int GetFullMultiplysOwned()
    {
        return fullMultiplysOwned;
    }

    /// <summary>
    /// Waits until the GUI and PatternSystem exist and loading is complete, then shows the next
    /// upgrade prices for the browsed character, clamping maxed levels to the last entry as the
    /// Upgrade methods do.
    /// </summary>
    public IEnumerator SetItemsCost()
    {

        while (GUIControllerGP.instance == null || PatternSystem.instance == null || PatternSystem.instance.GetLoadingComplete() == false)
        {
            if (Time.timeScale == 0f)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return 0;
            }

        }

        // Levels are read from GameData rather than the runtime copies; both are written together
        // on each upgrade.
        int ind = GameData.LoadNitroLevel(indexSelect);

        if (ind >= nitroLevels.Length)
        {
            ind = nitroLevels.Length - 1;
        }

        GUIControllerGP.instance.SetNitroCost(nitroLevels[ind].price, nitroLevels[ind].priceType);
        ind = GameData.LoadMagnetLevel(indexSelect);

        if (ind >= magnetLevels.Length)
        {
            ind = magnetLevels.Length - 1;
        }

        GUIControllerGP.instance.SetMagnetCost(magnetLevels[ind].price, magnetLevels[ind].priceType);

        ind = GameData.LoadMultScoreLevel(indexSelect);

        if (ind >= multScoreLevels.Length)
        {
            ind = multScoreLevels.Length - 1;
        }

        GUIControllerGP.instance.SetMultScoreCost(multScoreLevels[ind].price, multScoreLevels[ind].priceType);
    }

    /// <summary>
    /// Same wait, then shows the box and single-item prices and the owned counts read straight from
    /// GameData.
    /// </summary>
    public IEnumerator InitSingleUseItemsCost()
    {

        while (GUIControllerGP.instance == null || PatternSystem.instance == null || PatternSystem.instance.GetLoadingComplete() == false)
        {
            if (Time.timeScale == 0f)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return 0;
            }

        }

        GUIControllerGP.instance.SetBoxCost(box.price, box.priceType);

        GUIControllerGP.instance.SetImpulseCost(impulse.price, impulse.priceType);
        GUIControllerGP.instance.SetShieldCost(shield.price, shield.priceType);
        GUIControllerGP.instance.SetFullMultiplyCost(fullMultiply.price, fullMultiply.priceType);

        GUIControllerGP.instance.SetImpulseAmount(GameData.LoadImpulses());
        GUIControllerGP.instance.SetShieldAmount(GameData.LoadShields());
        GUIControllerGP.instance.SetFullMultiplyAmount(GameData.LoadFullMultiplys());
    }



    /// <summary>
    /// One turn of the select loop: wait for loading, update idle sounds and the locked-price label
    /// for the shown character, then wait for a mouse press and hand over to SelectDirection.
    /// </summary>
    private IEnumerator WaitInput()
    {

        while (PatternSystem.instance == null || PatternSystem.instance.GetLoadingComplete() == false)
        {
            if (Time.timeScale == 0f)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return 0;
            }

        }

        UpdateIdleSounds();

        if (players[indexSelect].isUnLock == true)
        {
            GUIControllerGP.instance.ShowCarCost(false);
        }
        else
        {
            GUIControllerGP.instance.ShowCarCost(true);

            // Locked characters show priceText rather than the numeric price.
            GUIControllerGP.instance.SetCarCost(players[indexSelect].priceText, players[indexSelect].priceType);
        }

        GUIControllerGP.instance.UpdateUpgradeBars();

        // Clearing input lets CamSpring write the camera position again until a press arrives.
        input = false;
        while (!input)
        {

            if (Input.GetMouseButtonDown(0))
            {
                // The press position is kept as the origin for the drag measured in
                // SelectDirection.
                getMousePos = Input.mousePosition;
                input = true;
            }
            if (Time.timeScale == 0f)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return 0;
            }
        }
        StartCoroutine(SelectDirection());
    }

    /// <summary>
    /// A drag of more than 40 pixels from the press point moves the highlight one step: leftward
    /// lowers the index, rightward raises it. A release without such a drag, or leaving the initial
    /// screen, ends the gesture with no change.
    /// </summary>
    private IEnumerator SelectDirection()
    {

        input = false;

        //Input
        while (!input && GUIControllerGP.instance.IsInitialScreen())
        {
            //Mouse move
            if (Input.mousePosition.x - getMousePos.x < -40)
            {
                // Clamped at both ends; the swap sound plays only when the index really changed.
                indexSelect--;
                if (indexSelect < 0)
                {
                    indexSelect = 0;
                }
                else
                {
                    SoundManager.instance.PlayingSound("Swap", false, Camera.main.transform.position);
                }
                input = true;
            }
            else if (Input.mousePosition.x - getMousePos.x > 40)
            {
                indexSelect++;
                if (indexSelect > players.Length - 1)
                {
                    indexSelect = players.Length - 1;
                }
                else
                {
                    SoundManager.instance.PlayingSound("Swap", false, Camera.main.transform.position);
                }
                input = true;
            }

            // A release ends the gesture even when a drag in the same frame has already set input.
            if (Input.GetMouseButtonUp(0))
            {
                input = true;
            }

            if (Time.timeScale == 0f)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return 0;
            }
        }
        // Started by name so StartEnemyAnimation can stop it with StopCoroutine("MoveToCar"),
        // since a coroutine started by name can only be stopped by name.
        StartCoroutine("MoveToCar");
    }

    /// <summary>
    /// Glides the camera to the newly highlighted character, then starts WaitInput again. input
    /// stays true during the glide, so CamSpring only changes camDist and this loop follows it.
    /// </summary>
    private IEnumerator MoveToCar()
    {
        UpdateIdleSounds();

        Vector3 newPos = CamPos(CameraFollow.instace.transform);

        while (Vector3.Distance(CameraFollow.instace.transform.position, newPos) > 0.01f)
        {
            // Each frame covers 10 * deltaTime of the remaining gap, about 16% at 60 frames per
            // second, so the motion eases out until it is within 0.01.
            CameraFollow.instace.transform.position = Vector3.Lerp(CameraFollow.instace.transform.position, newPos, 10f * Time.deltaTime);

            if (Time.timeScale == 0f)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return 0;
            }


            // The target is recomputed after each frame because CamSpring keeps changing camDist.
            newPos = CamPos(CameraFollow.instace.transform);
        }

        // Snaps the last small gap so the camera ends exactly on the target.
        CameraFollow.instace.transform.position = newPos;


        StartCoroutine(WaitInput());
    }

    //Character animation

    public int GetSelectedPlayer()
    {
        return selecCorrect;
    }

    /// <summary>
    /// Without bones, children tagged IdleAnimIni get the intro controller at the given speed and
    /// every other child animator is frozen at speed 0. With bones it does nothing; Init drives
    /// those through AnimatorController.
    /// </summary>
    public void AnimatorIni(int playerIndex, float speed)
    {
        if (charactersWithBones == false)
        {
            foreach (Animator item in players[playerIndex].player.GetComponentsInChildren<Animator>())
            {
                if (item.gameObject.tag == "IdleAnimIni")
                {
                    item.runtimeAnimatorController = animacionIni;
                    item.speed = speed;
                }
                else
                {
                    item.speed = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Without bones, tagged children switch to the race controller and every child animator runs
    /// at the given speed. With bones it starts the run on the confirmed character, whatever
    /// playerIndex is.
    /// </summary>
    public void AnimatorRace(int playerIndex, float speed)
    {

        if (charactersWithBones == false)
        {
            foreach (Animator item in players[playerIndex].player.GetComponentsInChildren<Animator>())
            {
                if (item.gameObject.tag == "IdleAnimIni")
                {
                    item.runtimeAnimatorController = animacionRace;
                    item.speed = speed;
                }
                else
                {

                    item.speed = speed;
                }

            }

        }
        else
        {
            players[GetSelectedPlayer()].player.GetComponent<AnimatorController>().CharacterRun();
        }

    }

    /// <summary>
    /// Called from Awake so the follow script is off before any frame runs.
    /// </summary>
    private void InitEnemyFollow()
    {
        enemyFollow.name = "EnemyFollow";
        enemyFollow.GetComponent<ControllerEnemyFollow>().enabled = false;
    }


    /// <summary>
    /// Places the follower at z = -(selecCorrect * diffPosZ), keeping its x and y, and stops any
    /// camera glide so it no longer moves the camera.
    /// </summary>
    public void StartEnemyAnimation()
    {
        enemyAnim = true;
        enemyFollow.SetActive(true);

        StopCoroutine("MoveToCar");

        enemyFollow.transform.localPosition = new Vector3(enemyFollow.transform.localPosition.x, enemyFollow.transform.localPosition.y, -(selecCorrect * diffPosZ));
        enemyFollow.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public void StartAnimation()
    {
        anim = true;
        camSpring = false;
        // Ends the select loop, idle fades and pending price fills; Init restarts them.
        StopAllCoroutines();



    }

    public void EndEnemyAnimation()
    {
        enemyAnim = false;

    }
    public void EndAnimation()
    {
        anim = false;

    }

    public bool IsEnemyAnimation()
    {
        return enemyAnim;
    }



    public bool IsAnimation()
    {
        return anim;
    }

    /// <summary>
    /// Marks no-ads as owned in GameController and GameData and greys out both buttons with the
    /// DONE! label.
    /// </summary>
    public void BuyNoAds()
    {

        Debug.Log("Comprado");
        GameController.instace.noAds = true;
        GameData.SaveNoAds(true);
        GUIControllerGP.instance.noAdsBttShop.isEnabled = false;
        GUIControllerGP.instance.noAdsBttBuyCoins.isEnabled = false;
        GUIControllerGP.instance.noAdsShop.text = textPurchased;
        GUIControllerGP.instance.noAdsBuyCoins.text = textPurchased;
        GUIControllerGP.instance.noAdsShop.color = Color.gray;
        GUIControllerGP.instance.noAdsBuyCoins.color = Color.gray;

        GameData.SaveToDisk();
    }

    /// <summary>
    /// Reverses BuyNoAds. On Android the labels get the store's localized price when the store is
    /// loaded; otherwise a store load starts and the labels keep their current text, as they do on
    /// other platforms.
    /// </summary>
    public void RefundNoAds()
    {
        GameController.instace.noAds = false;
        GameData.SaveNoAds(false);
        GUIControllerGP.instance.noAdsBttShop.isEnabled = true;
        GUIControllerGP.instance.noAdsBttBuyCoins.isEnabled = true;

        if (Application.platform == RuntimePlatform.Android)
        {
            if (AlleTro.Bridge.IsConnected && AlleTro.Bridge.IsStoreLoaded)
            {
                GUIControllerGP.instance.noAdsShop.text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.noads");
                GUIControllerGP.instance.noAdsBuyCoins.text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.noads");
            }
            else
            {
                AlleTro.Bridge.loadStore();
            }
        }

        GUIControllerGP.instance.noAdsShop.color = Color.white;
        GUIControllerGP.instance.noAdsBuyCoins.color = Color.white;



        GameData.SaveToDisk();
    }

    /// <summary>
    /// Same pattern as BuyNoAds for double coins, with the purchase sound.
    /// </summary>
    public void BuyCoinsx2()
    {

        SoundManager.instance.PlayingSound("BuyClic", false, new Vector3());

        GameController.instace.coinsx2 = true;
        GameData.SaveCoinsx2(true);
        GUIControllerGP.instance.coinsx2BttShop.isEnabled = false;
        GUIControllerGP.instance.coinsx2BttBuyCoins.isEnabled = false;
        GUIControllerGP.instance.coinsx2Shop.text = textPurchased;
        GUIControllerGP.instance.coinsx2BuyCoins.text = textPurchased;
        GUIControllerGP.instance.coinsx2Shop.color = Color.gray;
        GUIControllerGP.instance.coinsx2BuyCoins.color = Color.gray;

        GameData.SaveToDisk();

    }

    /// <summary>
    /// Same pattern as RefundNoAds for double coins.
    /// </summary>
    public void RefundCoinsx2()
    {
        GameController.instace.coinsx2 = false;
        GameData.SaveCoinsx2(false);
        GUIControllerGP.instance.coinsx2BttShop.isEnabled = true;
        GUIControllerGP.instance.coinsx2BttBuyCoins.isEnabled = true;

        if (Application.platform == RuntimePlatform.Android)
        {
            if (AlleTro.Bridge.IsConnected && AlleTro.Bridge.IsStoreLoaded)
            {
                GUIControllerGP.instance.coinsx2Shop.text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.doublecoins");
                GUIControllerGP.instance.coinsx2BuyCoins.text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.doublecoins");
            }
            else
            {
                AlleTro.Bridge.loadStore();
            }
        }

        GUIControllerGP.instance.coinsx2Shop.color = Color.white;
        GUIControllerGP.instance.coinsx2BuyCoins.color = Color.white;

        GameData.SaveToDisk();


    }

    /// <summary>
    /// Credits a coin pack by product id, the three ids mapping to buyCoinsAmount entries 0 to 2.
    /// An unknown id adds nothing but still plays the sound and saves.
    /// </summary>
    public void BuyPackCoins(string packId)
    {
        SoundManager.instance.PlayingSound("BuyClic", false, new Vector3());

        int amount = 0;

        if (packId == "com.alletro.cartoondirtbikerunner.stackofcoins")
        {
            amount = buyCoinsAmount[0];
        }
        else if (packId == "com.alletro.cartoondirtbikerunner.pileofcoins")
        {
            amount = buyCoinsAmount[1];
        }
        else if (packId == "com.alletro.cartoondirtbikerunner.vaultofcoins")
        {
            amount = buyCoinsAmount[2];
        }

        GameData.SaveCoin(GameData.LoadCoin() + amount);
        GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
        GameData.SaveToDisk();
    }

    /// <summary>
    /// Credits a bill pack, the three ids mapping to buyBillsAmount entries 0 to 2.
    /// </summary>
    public void BuyPackBills(string packId)
    {

        SoundManager.instance.PlayingSound("BuyClic", false, new Vector3());

        int amount = 0;

        if (packId == "com.alletro.cartoondirtbikerunner.bunchofnuts")
        {
            amount = buyBillsAmount[0];
        }
        else if (packId == "com.alletro.cartoondirtbikerunner.heapofnuts")
        {
            amount = buyBillsAmount[1];
        }
        else if (packId == "com.alletro.cartoondirtbikerunner.crateofnuts")
        {
            amount = buyBillsAmount[2];
        }

        GameData.SaveBill(GameData.LoadBill() + amount);
        GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
        GameData.SaveToDisk();

        // If the purchase began from the save-me offer, the flag is cleared and, while the run is
        // still on with life at or below zero, DoSaveMe runs after 0.1 seconds.
        if (GameData.LoadBuyingNutsFromSaveMe())
        {
            GameData.SaveBuyingNutsFromSaveMe(false);
            if (GameController.instace.IsPlaying() && GameAttribute.gameAttribute.life <= 0f)
            {
                Invoke("DoSaveMe", 0.1f);
            }
        }
    }

    /// <summary>
    /// Restoring unlocks only the characters at indices 2 and 3, one per product id; any other id
    /// only plays the sound, hides the price and saves.
    /// </summary>
    public void RestoreCar(string packId)
    {

        SoundManager.instance.PlayingSound("BuyClic", false, new Vector3());
        GUIControllerGP.instance.ShowCarCost(false);

        if (packId == "com.alletro.cartoondirtbikerunner.thirdplayer")
        {
            players[2].isUnLock = true;
            GameData.SaveUnlockCar(true, 2);
        }
        else if (packId == "com.alletro.cartoondirtbikerunner.fourthplayer")
        {
            players[3].isUnLock = true;
            GameData.SaveUnlockCar(true, 3);
        }

        GameData.SaveToDisk();
    }

    /// <summary>
    /// Relocks a character and saves the flag.
    /// </summary>
    public void RefundCar(int index)
    {
        players[index].isUnLock = false;
        GameData.SaveUnlockCar(false, index);
        GameData.SaveToDisk();
    }

    /// <summary>
    /// Resumes the save-me countdown and runs the save-me click handler.
    /// </summary>
    private void DoSaveMe()
    {
        GameController.instace.ResumeSaveMeCountDown();
        GUICallbacks.instance.OnClickGPSaveMe();
    }

    /// <summary>
    /// On iPhone and Android it shows the free-coins incentivized ad, or requests one and shows a
    /// message when none is ready; no coins are granted here on those platforms. Elsewhere
    /// freeCoins are added at once.
    /// </summary>
    public void FreeCoins()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (AlleTro.Bridge.isAvailableHZIncentivizedAd("free-coins"))
            {
                AlleTro.Bridge.showHZIncentivizedAd("free-coins");
            }
            else
            {
                AlleTro.Bridge.fetchHZIncentivizedAd("free-coins");
                AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
            }
        }
        else
        {
            SoundManager.instance.PlayingSound("BuyClic", false, new Vector3());
            GameData.SaveCoin(GameData.LoadCoin() + freeCoins);
            GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
            GameData.SaveToDisk();
        }
    }

    public void FreeSaveMe()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // The completion flag is reset before a new ad, and the countdown is paused only when
            // an ad is actually shown.
            AppEventHandler.ResetSaveMeVideoComplete();
            if (AlleTro.Bridge.isAvailableHZIncentivizedAd("save-me"))
            {
                GameController.instace.PauseSaveMeCountDown();
                AlleTro.Bridge.showHZIncentivizedAd("save-me");
            }
            else
            {
                AlleTro.Bridge.fetchHZIncentivizedAd("save-me");
                AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
            }
        }
        else
        {
            // Off mobile the video-complete callback runs straight away, with no ad.
            GUICallbacks.instance.OnGPSaveMeVideoComplete();
        }
    }

    /// <summary>
    /// Accepts negative amounts, which BuyBox uses to charge; saves before refreshing the label.
    /// </summary>
    public void AddCoins(int amount)
    {
        GameData.SaveCoin(GameData.LoadCoin() + amount);
        GameData.SaveToDisk();
        GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
    }

    public void AddBills(int amount)
    {
        GameData.SaveBill(GameData.LoadBill() + amount);
        GameData.SaveToDisk();
        GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
    }


    /// <summary>
    /// Returns the confirmed character, which can differ from the one on screen while browsing.
    /// </summary>
    public GameObject GetPlayer()
    {
        return players[selecCorrect].player;
    }

    /// <summary>
    /// Returns the character on screen, confirmed or not.
    /// </summary>
    public int GetIndexSelect()
    {
        return indexSelect;
    }


    public GameObject GetEnemy()
    {
        return enemyFollow;
    }

}
