// Stand-in for the Unity engine, which can't be had here: not Unity, but a plain replacement with
// only the members that the game's scripts, example/ and tests/ call, written from those callers.
// This file holds the values, renderers, sounds and UI parts; nothing is drawn or heard, a sound
// that starts playing prints a line naming its clip.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3() { x = a.x - b.x, y = a.y - b.y, z = a.z - b.z };
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // The maximum is excluded.
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type type)
        {
        }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    /// <summary>
    /// A blank placeholder: only its name tells the sprites apart.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Canvas : Component
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1;

        // Plays on awake.
        private void Awake()
        {
            Debug.Log("SOUND " + clip.name);
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    namespace UI
    {
        public class Text : Component
        {
            public string text;
        }

        public class Image : Component
        {
            public Sprite sprite;
        }

        public class Slider : Component
        {
            public float value;
        }

        public class Dropdown : Component
        {
            public int value;
        }
    }
}
