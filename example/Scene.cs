// The host's part, as the Unity player does it, and no more: builds the scene that the game's scripts
// expect (camera, menu and the prefabs they instantiate), runs frames, hands in touches and says what a
// screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Every method advances PlayerLoop in steps of FRAME seconds. load must come first, since tap,
/// run, pause and screen rely on the camera, menu and prefabs it builds.
/// </summary>
public static class Scene {
    /// <summary>
    /// One frame at 60 a second, so run(1) steps 60 frames.
    /// </summary>
    public const float FRAME = 1f / 60f;

    public static void load() {
        PlayerLoop.Clear();
        // screen() maps world points onto these pixels, with the world origin at the centre, 320
        // by 480.
        Screen.width = 640;
        Screen.height = 960;
        Screen.dpi = 160f;

        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<GlowEffect>();
        GlowColorAnimation glow = camera.AddComponent<GlowColorAnimation>();
        glow.glowMaterial = new Material();
        glow.colorA = Config.colors[0];
        glow.colorB = Config.colors[1];
        glow.speed = 0.5f;

        // prefab registers the object with Resources under its name, so the scripts can load it by
        // that name.
        GameObject recty = prefab("Recty");
        recty.AddComponent<Recty>().lineWidth = 4f;
        // Each corner gets an outer line and an inner line, and the inner line gets an Orb sprite
        // child.
        foreach (string corner in new[] { "TopLeft", "TopRight", "BottomLeft", "BottomRight" }) {
            child(recty, corner).AddComponent<LineRenderer>();
            GameObject inner = child(recty, corner + "-Inner");
            inner.AddComponent<LineRenderer>();
            child(inner, "Orb").AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("orb");
        }

        GameObject edge = prefab("Edge");
        edge.AddComponent<Edge>();
        child(edge, "Inner").AddComponent<LineRenderer>();
        child(edge, "Outer").AddComponent<LineRenderer>();

        GameObject geos = prefab("Geos");
        // The tag is copied to every clone, which is how screen() finds the shapes.
        geos.tag = "Player";
        geos.AddComponent<Geos>();

        GameObject game = prefab("Game");
        Game g = game.AddComponent<Game>();
        // Instantiate copies public fields by reference, so every Game clone points at this same
        // Recty transform.
        g.recty = recty.transform;
        g.soundHit = Resources.Load("hit") as AudioClip;
        g.soundGameOver = Resources.Load("gameover") as AudioClip;

        // AddComponent calls the Menu's Awake at once, so Menu.instance is set before any frame
        // runs.
        new GameObject("Menu").AddComponent<Menu>().game = game;
        // One frame runs before the first command so that the new behaviours get their first
        // frame.
        PlayerLoop.Frame(FRAME);
    }

    static GameObject prefab(string name) {
        GameObject go = new GameObject(name);
        Resources.add(name, go);
        return go;
    }

    static GameObject child(GameObject parent, string name) {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    public static void run(float seconds) {
        // The frame count is rounded: wait 0.5 gives 30 frames, wait 0.005 gives 0.3, which rounds
        // to none, and a negative wait gives none.
        for (int i = 0; i < Math.Round(seconds / FRAME); i++) PlayerLoop.Frame(FRAME);
    }

    // A touch at that pixel, origin bottom left: Began this frame, Ended the next.
    public static void tap(float x, float y) {
        // Two frames: the menu's buttons see the touch begin, then see it end and release.
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended }) {
            Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
            PlayerLoop.Frame(FRAME);
        }
        // Cleared afterwards so that later frames see no touch.
        Input.touches = new Touch[0];
    }

    // The app goes to the background and comes back.
    public static void pause() {
        // Both calls happen within one step, with no frame run between them.
        PlayerLoop.ApplicationPause(true);
        PlayerLoop.ApplicationPause(false);
    }

    public static int zAngle(Quaternion rotation) {
        rotation.ToAngleAxis(out float angle, out Vector3 axis);
        // angle times axis.z gives signed degrees about z, which are folded into 0..359. For
        // example, a turn of -90 gives angle 90 and axis z -1, so -90, then (-90 % 360 + 360) %
        // 360 = 270.
        return ((int)Math.Round(angle * axis.z) % 360 + 360) % 360;
    }

    // Each visible sprite by name (a number as one label) with the pixel point that taps it, the z
    // rotation of the shape and of each bar, and the background and glow colours.
    public static string screen() {
        var text = new StringBuilder();
        Color bg = Camera.main.backgroundColor;
        Color glow = Camera.main.GetComponent<GlowColorAnimation>().glowMaterial.GetColor("_GlowColorMult");
        text.AppendLine(string.Format("background {0:0.00} {1:0.00} {2:0.00}, glow {3:0.00} {4:0.00} {5:0.00}", bg.r, bg.g, bg.b, glow.r, glow.g, glow.b));
        // Shapes are found by the Player tag and bars by the recty tag.
        foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player")) {
            text.AppendLine("shape " + p.GetComponent<Geos>().cornerCount + " corners at " + zAngle(p.transform.rotation));
        }
        foreach (GameObject r in GameObject.FindGameObjectsWithTag("recty")) {
            text.AppendLine("bar " + r.GetComponent<Recty>().type + " at " + zAngle(r.transform.rotation));
        }
        var labels = new HashSet<NumericLabel>();
        // Pixels per world unit.
        float scale = Config.screenScale;
        foreach (SpriteRenderer sr in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>()) {
            if (sr.sprite == null || sr.color.a <= 0f) continue;
            // e is the sprite's half size in world units: its extents times the scale of the
            // sprite and all its parents.
            Vector3 p = sr.transform.position, e = Vector3.Scale(sr.sprite.bounds.extents, sr.transform.lossyScale);
            // Clamped to the screen: at x 0 with e.x 1 and a scale of 100, left is 220 and right
            // is 420, so the tap point is 320.
            float left = Math.Max(0f, (p.x - e.x) * scale + Screen.width / 2f), right = Math.Min(Screen.width, (p.x + e.x) * scale + Screen.width / 2f);
            float bottom = Math.Max(0f, (p.y - e.y) * scale + Screen.height / 2f), top = Math.Min(Screen.height, (p.y + e.y) * scale + Screen.height / 2f);
            // Sprites with nothing left on screen are skipped.
            if (left >= right || bottom >= top) continue;
            // Sprites under a NumericLabel are its digits. The set reports each label once, at the
            // label's own position rather than at a digit's.
            NumericLabel label = sr.transform.parent == null ? null : sr.transform.parent.GetComponent<NumericLabel>();
            if (label == null) {
                text.AppendLine(string.Format("{0} at {1:0} {2:0}", sr.sprite.name, (left + right) / 2, (bottom + top) / 2));
            } else if (labels.Add(label)) {
                Vector3 at = label.transform.position * scale;
                text.AppendLine(string.Format("number {0} at {1:0} {2:0}", label.value, at.x + Screen.width / 2f, at.y + Screen.height / 2f));
            }
        }
        return text.ToString();
    }
}
