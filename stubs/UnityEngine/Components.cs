// Plain stand-in for the Unity engine (UnityEngine): the camera, physics bodies, renderers, sprites,
// textures, animator, audio and particles, written from the scripts' calls. There is no renderer,
// physics engine or sound device here: the host delivers contacts, nothing is drawn and a played
// sound is written to the console. It is not Unity's code; see README.md.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        public static Camera main => Engine.ActiveComponents().OfType<Camera>().FirstOrDefault(c => c && c.tag == "MainCamera");

        /// <summary>
        /// An orthographic camera: the screen's centre is the camera's position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x / Screen.width * 2f - 1f) * halfWidth, centre.y + (position.y / Screen.height * 2f - 1f) * halfHeight, centre.z + position.z);
        }

        public void Render()
        {
            // No renderer: nothing is drawn into the target texture.
        }
    }

    public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        public Collider2D collider { get; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            // No physics engine: the host delivers no contact between two balls.
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, name = texture.name };
    }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public class Texture2D : Object
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        public int width { get; internal set; }

        public int height { get; internal set; }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            // No renderer: the pixels stay blank.
        }

        /// <summary>
        /// A real PNG file of the texture's size, all its pixels black.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal))
            {
                zlib.Write(new byte[(width * 3 + 1) * height]);
            }
            var png = new MemoryStream();
            png.Write(PngSignature);
            WriteChunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// Reads the size from a PNG header; other data is no image and gives the engine's 8 by 8
        /// stand-in texture.
        /// </summary>
        internal void LoadImage(byte[] data)
        {
            bool png = data.Length > 24 && data.Take(8).SequenceEqual(PngSignature);
            width = png ? ReadBigEndian(data, 16) : 8;
            height = png ? ReadBigEndian(data, 20) : 8;
        }

        private static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static int ReadBigEndian(byte[] data, int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            png.Write(BigEndian(data.Length));
            png.Write(typed);
            png.Write(BigEndian((int)~crc));
        }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
        }
    }

    /// <summary>
    /// Plays no animation: it records the state it was told to play.
    /// </summary>
    public class Animator : Behaviour
    {
        public string state;

        public void Play(string stateName) => state = stateName;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public void Play() => Console.WriteLine("AudioSource.Play " + name + " at volume " + AudioListener.volume);
    }

    /// <summary>
    /// Shows no particles: a played system is alive for its duration on scaled time.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool enableEmission = true;
        private float _playedAt = float.NegativeInfinity;

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                system._playedAt = Time.time;
            }
        }

        public bool IsAlive(bool withChildren) => (withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }).Any(s => Time.time - s._playedAt < s.duration);
    }
}
