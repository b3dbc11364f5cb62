// Stand-in for the Unity engine, written from its callers: sound, animation, textures, the webcam,
// the application and scene loading. No sound is heard and no frame is drawn: each device keeps
// what it was told, and the two cameras give small frames of one plain colour each.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        public float volume = 1;
        /// <summary>Stand-in only: set by Play, for the host to see and clear.</summary>
        public bool played;

        public void Play()
        {
            played = true;
        }
    }

    public class Animator : Component
    {
        /// <summary>Stand-in only: the state last played, for the host to see and clear.</summary>
        public string state;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            state = stateName;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            pixels = (Color[])colors.Clone();
        }

        public Color[] GetPixels()
        {
            return pixels;
        }

        // Nothing to upload: there is no graphics card.
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public struct WebCamDevice
    {
        internal Color colour;
        internal int frameWidth, frameHeight;

        public string name { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get; } =
        {
            new WebCamDevice { name = "Front Camera", frameWidth = 4, frameHeight = 3, colour = Color.red },
            new WebCamDevice { name = "Back Camera", frameWidth = 6, frameHeight = 4, colour = Color.blue },
        };

        public string deviceName;

        public WebCamTexture(string deviceName)
        {
            this.deviceName = deviceName;
        }

        public bool isPlaying { get; private set; }
        public bool didUpdateThisFrame => isPlaying;
        public int videoRotationAngle => 0;
        private WebCamDevice device => Array.Find(devices, d => d.name == deviceName);
        public override int width => device.frameWidth;
        public override int height => device.frameHeight;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public Color[] GetPixels()
        {
            Color[] frame = new Color[width * height];
            Array.Fill(frame, device.colour);
            return frame;
        }
    }

    public enum UserAuthorization
    {
        WebCam = 1,
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        Android = 11,
    }

    public static class Application
    {
        /// <summary>The folder Assets beside the running program; the host may set another.</summary>
        public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityEngine-persistent");
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        private static bool webCamAllowed;

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return webCamAllowed;
        }

        // The user grants the request.
        public static void RequestUserAuthorization(UserAuthorization mode)
        {
            webCamAllowed = true;
        }

        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    /// <summary>Reads a file: URL, or a jar:file:PATH!/ENTRY URL from inside that zip, at once.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            if (url.StartsWith("jar:file://"))
            {
                string[] parts = url.Substring("jar:file://".Length).Split("!/");
                using (ZipArchive zip = ZipFile.OpenRead(parts[0]))
                using (Stream entry = zip.GetEntry(parts[1]).Open())
                using (MemoryStream memory = new MemoryStream())
                {
                    entry.CopyTo(memory);
                    bytes = memory.ToArray();
                }
            }
            else
            {
                bytes = File.ReadAllBytes(new Uri(url).LocalPath);
            }
        }

        public bool isDone => true;
        public byte[] bytes { get; }

        // Nothing native to release here.
        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Hands the index to the host, which loads the scene.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
