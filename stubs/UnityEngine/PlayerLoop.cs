// Stand-in for the Unity player's loop (UnityEngine): the host calls Frame once a frame; it sends Start
// and Update, resumes coroutines and carries out the deferred Destroys. Time is scaled by timeScale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class PlayerLoop {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        static int frame;
        static bool atEndOfFrame;

        // A new scene: every object of the old one is destroyed, time starts again.
        public static void Clear() {
            destroyQueue.AddRange(objects.Where(o => o.inScene && o.transform.parent == null));
            destroyPending();
            foreach (GameObject o in objects) o.destroyed = true;
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            // The time scale goes back to 1 on every new scene here, unlike Unity, where
            // Time.timeScale keeps its value across scene loads.
            Time.timeScale = 1f;
            Input.touches = new Touch[0];
        }

        public static void Frame(float deltaTime) {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            for (int i = 0; i < behaviours.Count; i++) {
                MonoBehaviour b = behaviours[i];
                if (!b.started && b.gameObject.inScene) {
                    b.started = true;
                    b.invoke("Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (b.started && b.gameObject.inScene) b.invoke("Update");
            }

            foreach (Coroutine c in coroutines.ToArray()) {
                // Any yield other than these two waits one frame here, so a yielded Coroutine does
                // not hold its caller until it ends, unlike Unity, which waits for it to finish.
                if (c.wait is WaitForEndOfFrame || c.yieldFrame == frame) continue;
                if (c.wait is WaitForSeconds w && Time.time < c.until) continue;
                step(c);
            }
            atEndOfFrame = true;
            foreach (Coroutine c in coroutines.ToArray()) {
                if (c.wait is WaitForEndOfFrame && c.yieldFrame < frame) step(c);
            }
            atEndOfFrame = false;
            destroyPending();
        }

        public static void ApplicationPause(bool paused) {
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (b.gameObject.inScene) b.invoke("OnApplicationPause", paused);
            }
        }

        internal static Coroutine start(MonoBehaviour owner, IEnumerator routine) {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            step(c);
            return c;
        }

        // Runs a coroutine to its next yield; it is dropped when it ends, is stopped or its owner is gone.
        static void step(Coroutine c) {
            if (c.done || !c.owner.gameObject.inScene || !c.routine.MoveNext()) {
                coroutines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            c.yieldFrame = c.wait is WaitForEndOfFrame && !atEndOfFrame ? frame - 1 : frame;
            if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
        }

        static void destroyPending() {
            while (destroyQueue.Count > 0) {
                GameObject go = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                destroy(go);
            }
        }

        static void destroy(GameObject go) {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) destroy(child.gameObject);
            if (go.inScene) {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>()) b.invoke("OnDestroy");
            }
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            go.transform.parent = null;
            objects.Remove(go);
            behaviours.RemoveAll(b => ReferenceEquals(b.gameObject, go));
            coroutines.RemoveAll(c => ReferenceEquals(c.owner.gameObject, go));
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public class YieldInstruction {
    }

    public class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int yieldFrame;
        internal float until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }
}
