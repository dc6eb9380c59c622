// Stand-in for the Unity engine's player services (UnityEngine): screen, touches, camera, sprites,
// lines, sound, Resources, PlayerPrefs, Social and Application. Nothing is drawn or heard: sounds and
// what is reported to the game service are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class Screen {
        /// <summary>
        /// Plain fields that the host sets, where Unity's Screen.width, height and dpi are
        /// read-only and report the real display.
        /// </summary>
        public static int width, height;
        public static float dpi;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input {
        /// <summary>
        /// A field that the host replaces each frame, where Unity's Input.touches is read-only and
        /// filled by the device.
        /// </summary>
        public static Touch[] touches = new Touch[0];

        public static int touchCount {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index) {
            return touches[index];
        }
    }

    public static class Application {
        /// <summary>
        /// Always false here, unlike Unity, where it is true while the game runs inside the editor.
        /// </summary>
        public static bool isEditor {
            get { return false; }
        }
    }

    public class Camera : MonoBehaviour {
        public Color backgroundColor;

        public static Camera main {
            get {
                GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault();
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
    }

    public class Texture2D : Object {
        public int width, height;
    }

    public class Sprite : Object {
        public Texture2D texture;
        public Bounds bounds;

        // pixelsToUnits pixels of the texture make one unit.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsToUnits) {
            Vector3 size = new Vector3(rect.width, rect.height) / pixelsToUnits;
            var bounds = new Bounds { extents = size * 0.5f, center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y) };
            return new Sprite { name = texture.name, texture = texture, bounds = bounds };
        }
    }

    public class Material : Object {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string propertyName, Color color) {
            colors[propertyName] = color;
        }

        public Color GetColor(string propertyName) {
            colors.TryGetValue(propertyName, out Color color);
            return color;
        }
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    public class LineRenderer : Component {
        Vector3[] positions = new Vector3[2];
        Color startColor = Color.white, endColor = Color.white;
        float startWidth = 1f, endWidth = 1f;

        public void SetPosition(int index, Vector3 position) {
            positions[index] = position;
        }

        public void SetColors(Color start, Color end) {
            startColor = start;
            endColor = end;
        }

        public void SetWidth(float start, float end) {
            startWidth = start;
            endWidth = end;
        }
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Component {
        public AudioClip clip;

        public void Play() {
            Console.WriteLine("music plays: " + clip.name);
        }

        public void Stop() {
            Console.WriteLine("music stops");
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    // Loads the placeholder files under Resources/ beside the program: PNG as a texture or a sprite of one
    // unit a pixel, WAV as a clip; and the prefabs that the host's scene added.
    public static class Resources {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static void add(string path, GameObject prefab) {
            prefab.isAsset = true;
            loaded[path] = prefab;
        }

        public static Object Load(string path) {
            if (loaded.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".png")) {
                byte[] png = File.ReadAllBytes(file + ".png");
                asset = new Texture2D { name = Path.GetFileName(path), width = bigEndian(png, 16), height = bigEndian(png, 20) };
            } else if (File.Exists(file + ".wav")) {
                asset = new AudioClip { name = Path.GetFileName(path) };
            }
            loaded[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object {
            if (typeof(T) != typeof(Sprite)) return Load(path) as T;
            if (!loaded.TryGetValue(path + "#sprite", out Object sprite)) {
                Texture2D texture = Load(path) as Texture2D;
                sprite = texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
                loaded[path + "#sprite"] = sprite;
            }
            return sprite as T;
        }

        static int bigEndian(byte[] data, int offset) {
            return data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
        }
    }

    // Kept in PlayerPrefs.txt in the working directory, read on every get and written on every set.
    public static class PlayerPrefs {
        const string FILE = "PlayerPrefs.txt";

        static Dictionary<string, string> read() {
            if (!File.Exists(FILE)) return new Dictionary<string, string>();
            return File.ReadAllLines(FILE).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
        }

        public static int GetInt(string key, int defaultValue = 0) {
            return read().TryGetValue(key, out string value) && int.TryParse(value, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value) {
            Dictionary<string, string> prefs = read();
            prefs[key] = value.ToString();
            File.WriteAllLines(FILE, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    // The game service: prints what is reported and answers success.
    public static class Social {
        public static readonly LocalUser localUser = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            Console.WriteLine("social: achievement " + achievementID + " " + progress);
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            Console.WriteLine("social: score " + score + " to " + board);
            callback(true);
        }
    }

    public class LocalUser {
        public void Authenticate(Action<bool> callback) {
            Console.WriteLine("social: signed in");
            callback(true);
        }
    }
}
