// Stand-in for the Unity engine, not the engine: textures, sprites, fonts, materials, sound, resources,
// saved preferences, URLs, scene loading and downloads. Nothing is rendered or heard: sounds, URLs and
// scenes are printed; a loaded scene ends the current one, and no other scene is shipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        // There is no renderer, so what is read stays blank.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // A PNG's size is in its header; other data gives the engine's 8x8 stand-in picture.
        internal static Texture2D FromImage(byte[] data, string name)
        {
            bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            int Read(int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
            return new Texture2D(png ? Read(16) : 8, png ? Read(20) : 8, TextureFormat.RGB24, false) { name = name };
        }
    }

    public class Sprite : Object { }
    public class Font : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Component
    {
        Material instance;
        public Material material => instance ?? (instance = new Material());
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => Debug.Log("[sound] " + clip.name);
    }

    public static class Resources
    {
        // src/Resources/<path>.png, copied beside the build; null where there is no such file.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            return File.Exists(file) ? Texture2D.FromImage(File.ReadAllBytes(file), path) : null;
        }
    }

    // Kept in the file that the host names, one key=value a line.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> Read() => File.Exists(Host.PrefsFile)
            ? File.ReadAllLines(Host.PrefsFile).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().TryGetValue(key, out int v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(Host.PrefsFile, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        public static void OpenURL(string url) => Debug.Log("[url] " + url);
    }

    // A download from a file path, a file: URL or an http URL on this machine.
    public class WWW
    {
        readonly string url;
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            this.url = url;
            download = url.StartsWith("http") ? new HttpClient().GetByteArrayAsync(url) : ReadFile(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
        }

        static Task<byte[]> ReadFile(string path)
        {
            try
            {
                return Task.FromResult(File.ReadAllBytes(path));
            }
            catch (Exception e)
            {
                return Task.FromException<byte[]>(e);
            }
        }

        public bool isDone => download.IsCompleted;
        public Texture2D texture => download.IsCompletedSuccessfully ? Texture2D.FromImage(download.Result, url) : null;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Debug.Log("[scene] " + sceneName);
            Host.EndScene();
        }
    }
}
