/*
 * Keeps at most one window open at a time. open destroys the items of the window before, then
 * builds the new one's buttons, images and labels, each at its own height. Update passes the first
 * touch to every button of the open window, and press acts on the action stored in the button's
 * id. finishGame and pauseGame are static and reach the menu through instance, which Awake sets,
 * so a Menu must be awake before either is called. Store answers arrive through events that Start
 * subscribes and OnDestroy removes, and each answer reopens the purchase window.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;

/// <summary>
/// The windows around a round: the main menu, the score after a miss, pause and the Remove Ads
/// purchase. Starts each Game from the prefab the scene hands in.
/// </summary>
public class Menu : MonoBehaviour {
    /// <summary>
    /// Set in Awake; until then the static methods below fail with a NullReferenceException.
    /// </summary>
    public static Menu instance;

    /// <summary>
    /// The Game prefab that PLAY instantiates, once per round.
    /// </summary>
    public GameObject game;

    /// <summary>
    /// Stored in each Button's id as an int, so press casts it back; Update uses -1 for no press.
    /// </summary>
    private enum EAction { PLAY, SHAPE, MUSIC, REMOVE_ADS, RESUME, MENU, BUY, RESTORE, BACK }

    /// <summary>
    /// NONE means nothing is shown: isVisible is false and Update ignores touches.
    /// </summary>
    private EWindow window = EWindow.NONE;
    /// <summary>
    /// Everything the open window placed, destroyed by the next open.
    /// </summary>
    private List<GameObject> items = new List<GameObject>();

    public static void finishGame(int seconds, int level) {
        // Only a higher count replaces the best; an equal one leaves it.
        if (seconds > Config.highScore) {
            Config.highScore = seconds;
        }
        if (Config.useGameCenter) {
            Social.ReportScore(seconds, Config.leaderBoardId, (bool success) => {});
        }
        // Seconds, level and best, top to bottom under the window's captions.
        instance.open(EWindow.SCORE);
        instance.addLabel(seconds, 120);
        instance.addLabel(level, 20);
        instance.addLabel(Config.highScore, -80);
    }

    public static void pauseGame() {
        // Nothing happens with no round running or with a window already open, so the score window
        // can't be turned into a pause and freeze time.
        if (Game.instance == null || isVisible()) return;

        // Time stays stopped until RESUME or MENU sets the scale back to 1.
        Time.timeScale = 0f;
        instance.open(EWindow.PAUSE);
    }

    public static bool isVisible() {
        return instance.window != EWindow.NONE;
    }

    void Awake() {
        instance = this;
    }

    void Start() {
        SoomlaStore.Initialize(new StoreAssets());
        // A purchase and a cancelled purchase both come to onMarketAnswer, which replaces the
        // PURCHASING image with the purchase window.
        StoreEvents.OnMarketPurchase += onMarketAnswer;
        StoreEvents.OnMarketPurchaseCancelled += onMarketAnswer;
        StoreEvents.OnRestoreTransactionsFinished += onRestoreFinished;

        if (Config.useGameCenter) {
            Social.localUser.Authenticate((bool success) => {});
        }
        open(EWindow.MAIN);
    }

    /// <summary>
    /// Removes the handlers that Start added, so the store can no longer call a destroyed menu.
    /// </summary>
    void OnDestroy() {
        StoreEvents.OnMarketPurchase -= onMarketAnswer;
        StoreEvents.OnMarketPurchaseCancelled -= onMarketAnswer;
        StoreEvents.OnRestoreTransactionsFinished -= onRestoreFinished;
    }

    void onMarketAnswer(PurchasableVirtualItem item) {
        open(EWindow.PURCHASE);
    }

    void onRestoreFinished(bool success) {
        open(EWindow.PURCHASE);
    }

    void open(EWindow w) {
        foreach (GameObject item in items) {
            Destroy(item);
        }
        items.Clear();
        // NONE reaches no case below, so the screen is left without items.
        window = w;

        switch (w) {
        case EWindow.MAIN:
            addButton("play", EAction.PLAY, 160);
            // The button shows the current shape, for example "shape-6" for six corners.
            addButton("shape-" + Config.initialCorners, EAction.SHAPE, 20);
            addButton(Config.muteMusic ? "music-off" : "music-on", EAction.MUSIC, -120);
            addButton("remove-ads", EAction.REMOVE_ADS, -260);
            break;
        case EWindow.SCORE:
            addImage("score", 240);
            addButton("play", EAction.PLAY, -200);
            addButton("menu", EAction.MENU, -320);
            break;
        case EWindow.PAUSE:
            addButton("resume", EAction.RESUME, 80);
            addButton("menu", EAction.MENU, -80);
            break;
        case EWindow.PURCHASE:
            addButton("buy", EAction.BUY, 140);
            addButton("restore", EAction.RESTORE, 0);
            addButton("back", EAction.BACK, -140);
            break;
        case EWindow.PURCHASING:
            addImage("purchasing", 0);
            break;
        case EWindow.RESTORING:
            addImage("restoring", 0);
            break;
        }
    }

    GameObject addItem(GameObject item, float y) {
        // x 0, height y and z 1 in the parent's space; recording the item lets the next open
        // destroy it.
        item.transform.localPosition = new Vector3(0f, y, 1f);
        items.Add(item);
        return item;
    }

    void addButton(string sprite, EAction action, float y) {
        // Each button loads a normal and a pressed sprite, for example "menu/play" and
        // "menu/play-active".
        GameObject button = Button.Create(Resources.Load<Sprite>("menu/" + sprite), Resources.Load<Sprite>("menu/" + sprite + "-active"));
        addItem(button, y).GetComponent<Button>().id = (int)action;
    }

    void addImage(string sprite, float y) {
        GameObject image = new GameObject(sprite);
        image.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("menu/" + sprite);
        image.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        // The image follows the camera; the identity rotation keeps it upright relative to the
        // camera.
        image.transform.parent = Camera.main.transform;
        image.transform.localRotation = Quaternion.identity;
        addItem(image, y);
    }

    void addLabel(int value, float y) {
        addItem(NumericLabel.Create(NumericLabel.ESize.LARGE, NumericLabel.EAlignment.CENTER, value), y);
    }

    void press(EAction action) {
        switch (action) {
        case EAction.PLAY:
            // Any running round is destroyed first, so only the new clone plays.
            if (Game.instance != null) Destroy(Game.instance.gameObject);
            Instantiate(game);
            open(EWindow.NONE);
            break;
        case EAction.SHAPE:
            // 4, then 6 and 8 where unlocked; any other stored count starts over at 4.
            int corners = Config.initialCorners;
            do {
                // Traced: from 4 with only the octagon unlocked, 6 is skipped and 8 is kept; from
                // 8 or more the count goes back to 4, which is never skipped.
                corners = corners >= 8 ? 4 : corners + 2;
            } while ((corners == 6 && !Config.hexagonUnlocked) || (corners == 8 && !Config.octagonUnlocked));
            Config.initialCorners = corners;
            open(EWindow.MAIN);
            break;
        case EAction.MUSIC:
            Config.muteMusic = !Config.muteMusic;
            open(EWindow.MAIN);
            break;
        case EAction.REMOVE_ADS:
            open(EWindow.PURCHASE);
            break;
        case EAction.RESUME:
            // Undoes the 0 that pauseGame set.
            Time.timeScale = 1f;
            open(EWindow.NONE);
            break;
        case EAction.MENU:
            if (Game.instance != null) Destroy(Game.instance.gameObject);
            // The menu can be reached from pause, so time is restarted here as well.
            Time.timeScale = 1f;
            open(EWindow.MAIN);
            break;
        case EAction.BUY:
            // The waiting image is shown before the buy call, and the store's answer then replaces
            // it.
            open(EWindow.PURCHASING);
            StoreInventory.BuyItem(StoreAssets.NO_ADDS_NONCONS.ItemId);
            break;
        case EAction.RESTORE:
            // The waiting image stays until onRestoreFinished opens the purchase window.
            open(EWindow.RESTORING);
            SoomlaStore.RestoreTransactions();
            break;
        case EAction.BACK:
            open(EWindow.MAIN);
            break;
        }
    }

    // Hands the touch, in screen units, to the open window's buttons and acts on a press.
    void Update() {
        if (window == EWindow.NONE || Input.touchCount == 0) return;

        Touch touch = Input.GetTouch(0);
        int pressed = -1;
        foreach (GameObject item in items) {
            Button button = item.GetComponent<Button>();
            if (!button) continue;

            // Pixels are divided by screenScale into the units the buttons use; every button is
            // checked, and when more than one reports a press the last one wins.
            if (button.CheckTouch((int)(touch.position.x / Config.screenScale), (int)(touch.position.y / Config.screenScale), touch.phase)) {
                pressed = button.id;
            }
            // On Ended every button is released, including buttons the finger never touched.
            if (touch.phase == TouchPhase.Ended) button.ReleaseTouch();
        }
        // press runs after the loop because it calls open, which clears items; clearing the list
        // inside the foreach would throw.
        if (pressed >= 0) press((EAction)pressed);
    }
}
