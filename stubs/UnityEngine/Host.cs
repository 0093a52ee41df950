// Stand-in for the Unity engine, which can't be had here: not Unity, but a plain replacement with
// only the members that the game's scripts, example/ and tests/ call, written from those callers.
// This file holds the frame loop, scene loading and the saved preferences.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// For the host program alone: registers the code that builds each scene and runs frames.
    /// </summary>
    public static class Host
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private const float FRAME = 1 / 60f;

        internal static float time;
        internal static int frame;
        internal static bool loading;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> starting = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();

        /// <summary>
        /// Runs frames until no Start, coroutine or Invoke is waiting.
        /// </summary>
        public static void RunFrames()
        {
            while (Pending())
            {
                Frame();
            }
        }

        // Drops what belongs to destroyed objects or has ended, then tells whether anything waits.
        private static bool Pending()
        {
            starting.RemoveAll(component => component.destroyed);
            coroutines.RemoveAll(coroutine => coroutine.done || coroutine.owner.destroyed);
            invokes.RemoveAll(invocation => invocation.owner.destroyed);

            return starting.Exists(component => component.gameObject.activeInHierarchy) || coroutines.Count > 0 || invokes.Count > 0;
        }

        private static void Frame()
        {
            frame++;
            time += FRAME;

            foreach (Component component in starting.ToArray())
            {
                if (!component.destroyed && component.gameObject.activeInHierarchy)
                {
                    starting.Remove(component);

                    // A Start that returns IEnumerator runs as a coroutine.
                    IEnumerator routine = Call(component, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        ((MonoBehaviour)component).StartCoroutine(routine);
                    }
                }
            }

            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                bool ready = (coroutine.waitFor != null) ? coroutine.waitFor.done : time >= coroutine.resume;

                if (!coroutine.done && !coroutine.owner.destroyed && coroutine.frame < frame && ready)
                {
                    Step(coroutine);
                }
            }

            foreach (Invocation invocation in invokes.ToArray())
            {
                if (!invocation.owner.destroyed && time >= invocation.time)
                {
                    invokes.Remove(invocation);
                    Call(invocation.owner, invocation.methodName);
                }
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            coroutine.frame = frame;

            if (!coroutine.routine.MoveNext())
            {
                coroutine.done = true;
                return;
            }

            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.waitFor = coroutine.routine.Current as Coroutine;
            coroutine.resume = time + ((wait != null) ? wait.seconds : 0);
        }

        internal static void Enter(GameObject obj)
        {
            if (!obj.scene)
            {
                obj.scene = true;
                objects.Add(obj);
            }
        }

        /// <summary>
        /// Runs Awake on each component of an active scene object that has not had it yet.
        /// </summary>
        internal static void Wake(GameObject obj)
        {
            if (loading || !obj.scene || obj.destroyed || !obj.activeInHierarchy)
            {
                return;
            }

            foreach (Component component in obj.components.ToArray())
            {
                if (!component.awoken)
                {
                    component.awoken = true;
                    starting.Add(component);
                    Call(component, "Awake");
                }
            }

            foreach (Transform child in obj.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        internal static object Call(object target, string methodName, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return (method != null) ? method.Invoke(target, args) : null;
        }
    }

    namespace SceneManagement
    {
        public static class SceneManager
        {
            /// <summary>
            /// Destroys the objects of the scene, then builds the named scene and wakes its objects.
            /// </summary>
            public static void LoadScene(string sceneName)
            {
                foreach (GameObject obj in Host.objects.ToArray())
                {
                    obj.Destroy();
                }

                Host.objects.Clear();
                Host.loading = true;
                Host.Scenes[sceneName]();
                Host.loading = false;

                foreach (GameObject obj in Host.objects.ToArray())
                {
                    Host.Wake(obj);
                }
            }
        }
    }

    /// <summary>
    /// Kept in a file, a line "key=value" each, so that a player's options survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "PlayerPrefs.txt");

        public static int GetInt(string key)
        {
            return (int)GetFloat(key, 0);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string value;
            return Read().TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetFloat(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString(CultureInfo.InvariantCulture);

            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pref in prefs)
            {
                lines.Add(pref.Key + "=" + pref.Value);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileName)));
            File.WriteAllLines(FileName, lines);
        }

        private static Dictionary<string, string> Read()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();

            if (File.Exists(FileName))
            {
                foreach (string line in File.ReadAllLines(FileName))
                {
                    string[] pair = line.Split('=');
                    prefs[pair[0]] = pair[1];
                }
            }

            return prefs;
        }
    }
}
