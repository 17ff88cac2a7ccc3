// Stand-in for Unity's player loop: the loaded scene, the frames at 60 a second, fixed steps and coroutines.
// Host is not part of Unity: it is what the start program and the tests drive.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Each Frame advances Time by exactly 1/60 second however long it really took, unlike Unity,
    /// whose deltaTime measures the real frame.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double nextFrameAt;
        static float fixedAccumulator;

        public static bool QuitRequested { get; internal set; }

        // Takes an object out of the scene: it runs no script, and Instantiate copies it into the scene.
        public static void MakePrefab(GameObject prefab)
        {
            foreach (GameObject go in prefab.Hierarchy().ToArray())
            {
                go.isPrefab = true;
                objects.Remove(go);
            }
        }

        // The physics engine's part: the two objects touch.
        public static void Collide(GameObject a, GameObject b)
        {
            a.SendMessage("OnCollisionEnter", new Collision(b));
            b.SendMessage("OnCollisionEnter", new Collision(a));
        }

        // Unloads the scene and starts time again.
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray()) Object.Destroy(go);
            objects.Clear();
            behaviours.Clear();
            Time.Reset();
            fixedAccumulator = 0;
            QuitRequested = false;
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToArray();
        }

        // One frame: Start, fixed steps with physics, Update, coroutines, end of frame; paced to real time.
        public static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            if (nextFrameAt > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
            nextFrameAt = Math.Max(nextFrameAt, now) + 1.0 / 60;

            Time.Advance(1f / 60);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Each("FixedUpdate");
                foreach (Rigidbody body in ActiveComponents().OfType<Rigidbody>()) body.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
                Resume(c => c.waitFor is WaitForFixedUpdate);
            }
            RunStarts();
            Each("Update");
            Resume(c => c.waitFor is WaitForSeconds ? Time.time >= c.resumeTime
                : !(c.waitFor is WaitForEndOfFrame || c.waitFor is WaitForFixedUpdate) && Time.frameCount > c.waitFrame);
            Resume(c => c.waitFor is WaitForEndOfFrame);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in Live())
            {
                if (b.started && b.isActiveAndEnabled) Messages.Send(b, message);
            }
        }

        static MonoBehaviour[] Live()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.ToArray();
        }

        // Runs on each coroutine whose wait is over; a nested coroutine's parent goes on when it ends.
        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (MonoBehaviour b in Live())
            {
                foreach (Coroutine c in b.coroutines.ToArray())
                {
                    if (!c.Alive) continue;
                    if (c.waitFor is Coroutine inner ? inner.done : due(c)) c.Step();
                }
            }
        }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        static float frameDelta;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        /// <summary>
        /// Always 0.02 and cannot be set, unlike Unity, where fixedDeltaTime is settable and 0.02
        /// is only its default.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            frameDelta = seconds * timeScale;
            time += frameDelta;
        }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = frameDelta = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            // Unity gives a per-platform folder; this stub reads the PERSISTENT_DATA_PATH
            // environment variable or falls back to a persistent folder under the working
            // directory.
            get { return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? System.IO.Path.GetFullPath("persistent"); }
        }

        /// <summary>
        /// Always English here; Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>
        /// Only prints the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }

        public static void Quit() { Host.QuitRequested = true; }
    }

    public enum SystemLanguage { English, Japanese }

    public static class Debug
    {
        /// <summary>
        /// Always true, whereas Unity is true only in the editor and development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so the required component is never added as Unity adds it.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
