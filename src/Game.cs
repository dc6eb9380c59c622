/*
 * Runs one round of play. Start creates the player shape and the HUD and starts Spawn, which
 * queues a recty on a timer while the shape is not transforming. The oldest queued recty becomes
 * the target, and the player copies its colour and type. CheckCollision accepts only that target:
 * a matching angle scores, raises the level every fifth hit and dequeues the next target, while a
 * mismatch ends the game. Time.timeScale is shared state: tutorial screens and game over set it to
 * 0, and a touch or Start sets it back to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Game : MonoBehaviour {
    public static Game instance;

    public Transform activeOrb;
    public Transform recty;
    public AudioClip soundHit;
    public AudioClip soundGameOver;
	
    public int level {
        get { return _level; }
    }

    public float speed {
        // At level 1 this is SPEED_PER_LEVEL + 1, and each level adds SPEED_PER_LEVEL, which
        // shortens the spawn interval RECTY_TTL / speed / 2.
        get { return _level * Config.SPEED_PER_LEVEL + 1f; }
    }

    public int seconds {
        // Time.time is scaled time, so it stops while timeScale is 0, and time spent in the
        // tutorial or frozen is not counted.
        get { return (int)(Time.time - startTime); }
    }

    public int connectedRecties = 0;

    private int _level = 1;
    private GameObject hud;
    private GameObject player;
    private GameObject target;
    private Queue recties = new Queue();
    private float startTime;
    private bool gameOver = false;
    private GameObject tutorialScreen;

    private void makeRecty() {
        var r = (Instantiate(recty, Vector3.zero, Quaternion.identity) as Transform).gameObject;
        r.tag = "recty";
        recties.Enqueue(r);
    }

    private IEnumerator Spawn(float delay = 0f) {
        yield return new WaitForSeconds(delay);

        int i = 0;

        var playerObj = getPlayer();

        // While the shape transforms, the loop yields one frame at a time, so no recty spawns
        // mid-change.
        while (!gameOver) {
            if (playerObj.isTransforming) {
                yield return new WaitForEndOfFrame();
                continue;
            }
            
            makeRecty();
            // i equals 1 only on the second spawn, so the tutorial opens at most once per round
            // and only while Config.tutorialStep is below 1.
            if (i++ == 1 && Config.tutorialStep < 1) {
                Config.tutorialStep = 1;
                showTutorialStep("tutorial");
            }
            // Unity's == null is also true for a destroyed object, so a missing or destroyed
            // target is replaced here; otherwise CheckCollision advances the target.
            if (target == null) updateTarget();
            yield return new WaitForSeconds(Config.RECTY_TTL / speed / 2f);
        }
    }

    public Geos getPlayer() {
        return player.GetComponent<Geos>();
    }

    public void OnDestroy() {
        instance = null;
        Destroy(tutorialScreen);
        Destroy(hud);
        foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player")) {
            Destroy(p);
        }
        foreach (GameObject r in GameObject.FindGameObjectsWithTag("recty")) {
            Destroy(r);
        }
        recties.Clear();
    }
	
    public void Start() {
        instance = this;
        // This works out to a fifth of the screen height, truncated and capped at 85. A height of
        // 320 gives 64, while 600 gives 120, which is capped to 85.
        Geos.RADIUS = Mathf.Min((int)(Config.screenHeight / 5f * 2f * 0.5f), 85);
        
        startTime = Time.time;
        Time.timeScale = 1f;

        if (!Config.muteMusic) {
    	    Camera.main.audio.clip = Resources.Load("background-loop") as AudioClip;
    	    Camera.main.audio.Play();
        }

        Camera.main.backgroundColor = Config.backgroundColor;
        Camera.main.GetComponent<GlowEffect>().glowColorMultiplier = Color.black;
        player = Geos.create(Config.initialCorners);
        StartCoroutine(Spawn(Geos.TRANSFORM_DURATION * 0.5f + 1f));

        hud = new GameObject("HUD");
        hud.transform.parent = Camera.main.transform;
        hud.transform.localRotation = Quaternion.identity;
        hud.AddComponent<HUD>();
    }

    public void showTutorialStep(string step) {
        Destroy(tutorialScreen);
        // Freezing time also holds the WaitForSeconds in Spawn until Update dismisses the screen
        // on the next touch.
        Time.timeScale = 0f;
        


        tutorialScreen = new GameObject("tutorial-" + step);
        var sr = tutorialScreen.AddComponent<SpriteRenderer>();
        sr.sprite = Resources.Load<Sprite>(step);
        tutorialScreen.transform.parent = Camera.main.transform;
        tutorialScreen.transform.localRotation = Quaternion.identity;

        tutorialScreen.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
    }

    private bool checkHit(Recty r) {
        Geos geo = player.GetComponent<Geos>();

        float zAngle = 0f;
        Vector3 axis = Vector3.zero;

        // ToAngleAxis yields a positive angle plus an axis; multiplying by axis.z turns a pure z
        // rotation into a signed angle.
        r.gameObject.transform.rotation.ToAngleAxis(out zAngle, out axis);
        zAngle *= axis.z;

        float a = Mathf.Abs(zAngle - geo.angle) % 360;

        // HALF also accepts a 180° offset. A recty at 90° and a shape at 270° give a = 180: a HALF
        // matches at 0° away, but a full recty is 180° off. Mathf.Abs covers 180 - a going
        // negative when a exceeds 180.
        if (r.type == ERectyType.HALF && Mathf.Abs(Mathf.Min(a, 180 - a, 360 - a)) < Config.MATCH_RANGE) {
            return true;
        } else if (Mathf.Abs(Mathf.Min(a, 360 - a)) < Config.MATCH_RANGE) {
            return true;
        }

        return false;
    }

    public bool CheckCollision(Recty r) {
        // Rectys other than the current target count as neither hit nor miss.
        if (r.gameObject != target) return false;

        bool hit = checkHit(r);
        if (hit) {
            AudioSource.PlayClipAtPoint(soundHit, Vector3.zero);
            Flash(new Color(1f, 1f, 1f, 0f), 0.2f);

            connectedRecties++;

            if (connectedRecties == 1) {
                Config.unlockAchievement("001_no_rookie_anymore");
            }

            if (connectedRecties % 5 == 0) {
                _level += 1;

                if (_level == 3 || _level == 6 || _level == 9 || _level == 12 || _level == 15) {
                    Config.unlockAchievement(string.Format("{0}_level_{1}", Config.initialCorners, _level));
                }

                if (_level == 6) {
                    if (Config.initialCorners == 4) {
                        Config.hexagonUnlocked = true;
                    } else if (Config.initialCorners == 6) {
                        Config.octagonUnlocked = true;
                    }
                }
            }
            // Awards fall within each block of five hits. Counts 6, 7, 8 and 9 earn 4, 3, 2 and 1,
            // and the fifth hit, which also raises the level, earns 5.
            hud.GetComponent<HUD>().AddPoints(5 - connectedRecties % 5);
        } else {
            GameOver ();
            return false;
        }

        updateTarget();

        return true;
    }

    public void updateTarget() {
        var r = recties.Dequeue() as GameObject;
        player.GetComponent<Geos>().colorIndex = r.GetComponent<Recty>().colorIndex;
        player.GetComponent<Geos>().type = r.GetComponent<Recty>().type;
        target = r;
    }

    public void GameOver() {
        // The flag makes repeat calls do nothing and also ends the Spawn loop and touch handling.
        if (gameOver) return;

        gameOver = true;
        Camera.main.audio.Stop();

        Camera.main.backgroundColor = Config.gameoverBackgroundColor;
        Camera.main.GetComponent<GlowEffect>().glowColorMultiplier = Config.gameoverBackgroundColor + new Color(0f, 0f, 0f, 1f);

        AudioSource.PlayClipAtPoint(soundGameOver, Vector3.zero);
        Time.timeScale = 0f;

        Menu.finishGame(seconds, _level);
    }

    private IEnumerator DoFlash(Color color, float duration) {
        float t = 0;
        float p = 0;

        while (t <= duration && !Menu.isVisible()) {
            t += Time.deltaTime;
            // p runs from near 1 down to 0, so the background and glow jump to the flash colour
            // and fade back to Config.backgroundColor. An open menu ends the fade early.
            p = 1 - Mathf.Clamp(t / duration, 0f, 1f);
            Camera.main.backgroundColor = Color.Lerp(Config.backgroundColor, color, p);
            Camera.main.GetComponent<GlowEffect>().glowColorMultiplier = color * p + Color.black;
            yield return null;
        }
    }

    private void Flash(Color color, float duration = Config.FLASH_DURATION) {
        StartCoroutine(DoFlash(color, duration));
    }

    // Update is called once per frame
    public void Update () {
        // handle input
        if (!gameOver && Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                if (tutorialScreen) {
                    Destroy(tutorialScreen);
                    Time.timeScale = 1f;
                } else {
                    Touch touch = Input.GetTouch(0);

                    // When HUD.Pause does not claim the touch and time is running, a touch right
                    // of centre (after dividing out Config.screenScale) rotates the player by -1
                    // step, and one left of centre rotates it by +1.
                    if (hud.GetComponent<HUD>().Pause(touch)) {
                        Menu.pauseGame();
                    } else if (Time.timeScale > 0f)
                        player.SendMessage("Rotate", touch.position.x / Config.screenScale > Config.screenWidth/2 ? -1 : 1);
                }
            }
        }
	}

    private void OnApplicationPause(bool paused) {
        if (paused) Menu.pauseGame();
    }
}
