// Stand-in for Unity's assets and built-in components (the engine can't be had here): Resources read
// from a folder, text assets, textures sized from their PNG headers, sprites, audio and particle
// components that hold state but render or play nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text { get { return m_Text; } }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>Only the texture is kept: nothing is drawn.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.name = texture == null ? string.Empty : texture.name;
            return sprite;
        }
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
    }

    public class MeshRenderer : Component
    {
    }

    public class BoxCollider2D : Behaviour
    {
    }

    /// <summary>Emits nothing; a system that does not loop stops playing after its duration.</summary>
    public class ParticleSystem : Component
    {
        private bool m_Playing;
        private float m_StartTime;

        private const float DURATION = 1f;

        public bool loop { get; set; } = true;

        public bool isPlaying
        {
            get { return m_Playing && (loop || Time.time - m_StartTime < DURATION); }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Playing = true;
                system.m_StartTime = Time.time;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Playing = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
    }

    public static class Resources
    {
        /// <summary>The folder that stands for Unity's Resources folders.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>A registered prefab, then PATH.json or PATH.txt as text, then PATH.png as a texture; else null.</summary>
        public static Object Load(string path)
        {
            if (path == null)
            {
                return null;
            }
            Func<GameObject> prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab))
            {
                return new GameObject(path, prefab);
            }
            string file = Path.Combine(root, path);
            Object asset = null;
            if (File.Exists(file + ".json"))
            {
                asset = new TextAsset(File.ReadAllText(file + ".json"));
            }
            else if (File.Exists(file + ".txt"))
            {
                asset = new TextAsset(File.ReadAllText(file + ".txt"));
            }
            else if (File.Exists(file + ".png"))
            {
                // The PNG header holds the width and height as big-endian integers at bytes 16 and 20.
                byte[] header = new byte[24];
                using (FileStream stream = File.OpenRead(file + ".png"))
                {
                    stream.ReadExactly(header, 0, header.Length);
                }
                asset = new Texture2D(BigEndian(header, 16), BigEndian(header, 20));
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite))
            {
                Texture2D texture = Load(path) as Texture2D;
                if (texture == null)
                {
                    return null;
                }
                return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f)) as T;
            }
            return Load(path) as T;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        private static int BigEndian(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }
}
