// Stand-in for Unity's animation, sound, particles, textures and other assets: they keep their values;
// plays print one line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Animator only keeps the integers it is given and drives no animation; other Unity assets
    /// here likewise hold values without loading or rendering anything.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value) { integers[name] = value; }

        public int GetInteger(string name) { return integers.TryGetValue(name, out int value) ? value : 0; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Keeps only the name and the length in seconds; no sample data is stored.
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;

        public void Play() { Console.WriteLine("AudioSource.Play " + (clip != null ? clip.name : "")); }

        public void Stop() { Console.WriteLine("AudioSource.Stop " + (clip != null ? clip.name : "")); }

        public void PlayOneShot(AudioClip oneShot) { Console.WriteLine("AudioSource.PlayOneShot " + oneShot.name); }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; Console.WriteLine("ParticleSystem.Play " + name); }

        public void Stop() { isPlaying = false; }

        public void Clear() { }
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component
    {
        Color color = Color.white;

        public Color GetColor() { return color; }

        public void SetColor(Color value) { color = value; }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 }

    // Blank pixels; EncodeToPNG writes a real PNG of that size and LoadImage reads a PNG's size.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian(width));
            header.Write(BigEndian(height));
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public bool LoadImage(byte[] data)
        {
            // Only the size is read, and the result is always true; Unity returns false for data
            // it cannot load.
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        static uint Crc32(IEnumerable<byte> bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            png.Write(BigEndian(data.Length));
            png.Write(typeBytes);
            png.Write(data);
            png.Write(BigEndian((int)Crc32(typeBytes.Concat(data))));
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Every argument is ignored and an empty sprite is returned.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Linear between its keys.
    public class AnimationCurve
    {
        /// <summary>
        /// Unity curves interpolate using each key's tangents; this stub has none.
        /// </summary>
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public static class Resources
    {
        public static void UnloadUnusedAssets() { }
    }

    // The platform's achievements service: prints what it was asked and reports success.
    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("Social.ReportProgress " + achievementID + " " + progress);
            callback(true);
        }

        public static void ShowAchievementsUI() { Console.WriteLine("Social.ShowAchievementsUI"); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Always true here; Unity returns false when the mixer has no exposed parameter of that
        /// name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
