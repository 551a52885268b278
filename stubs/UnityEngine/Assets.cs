// Engine stand-in (UnityEngine): assets (textures, sprites, text, audio, materials, ScriptableObject), Resources,
// WWW, AudioSource, CanvasGroup and the inspector attributes. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load caches by lower-cased path plus the asked type. On a miss it takes the first
    /// non-.meta file whose name without extension matches. FromFile picks the asset by extension
    /// and gives null when it is not of the asked type. .asset files go through LoadScriptable,
    /// which finds the type, creates it with ScriptableObject.CreateInstance and fills it with
    /// JsonUtility; images get only their size from LoadImage. WWW and LoadAsync hand their results
    /// over through EngineLoop.Post. TextAsset and WWW share Decode, which drops a UTF-8 byte-order
    /// mark.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() : this(8f) { } public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            var so = (ScriptableObject)Cloner.Create(type);
            Cloner.ApplySerializedDefaults(so);
            return so;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public static class ImageConversion
    {
        /// <summary>Reads the size of a PNG or JPEG image into the texture; unknown data gives the engine's 8x8 error texture.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            // Only the size is read: no pixels are decoded and markNonReadable is ignored, whereas
            // Unity decodes the image into the texture.
            int w = 0, h = 0;
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            }
            bool ok = w > 0 && h > 0;
            tex.width = ok ? w : 8;
            tex.height = ok ? h : 8;
            return ok;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => WWW.Decode(m_Bytes);
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        /// <summary>
        /// Fixed at 0, where Unity gives the clip's duration in seconds, so a non-looping clip
        /// stops counting as playing once Time.time moves past its start.
        /// </summary>
        public float length => 0f;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color c) ? c : Color.white;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    /// <summary>Plays nothing: a started clip counts as playing until Stop, or until its length (0) has passed
    /// unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Start;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => m_Playing && clip != null && (loop || Time.time <= m_Start + clip.length);
        public void Play() { m_Playing = true; m_Start = Time.time; }
        public void PlayDelayed(float delay) { m_Playing = true; m_Start = Time.time + delay; }
        public void Stop() => m_Playing = false;
        public void Pause() => m_Playing = false;
    }

    /// <summary>Assets under &lt;AppContext.BaseDirectory&gt;/Resources: .json/.txt/.bytes give a TextAsset, a .asset file
    /// (JSON whose "m_Script" names the ScriptableObject type, other keys its fields) a ScriptableObject, images a
    /// Sprite/Texture2D of their size. Sprites, textures and audio clips not present are blank placeholders.</summary>
    public static class Resources
    {
        static readonly string[] s_TextExt = { ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".yaml" };
        static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static void ClearCache() { lock (s_Cache) s_Cache.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path)) return null;
            string key = path.ToLowerInvariant() + "|" + systemTypeInstance.FullName;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out Object hit) && hit) return hit;
                string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir)
                    ? Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"))
                    : null;
                // A missing Sprite, Texture2D, Texture or AudioClip gives a new placeholder here,
                // where Unity's Resources.Load gives null.
                Object o = file != null ? FromFile(file, systemTypeInstance) : Placeholder(systemTypeInstance);
                if (o != null && string.IsNullOrEmpty(o.name)) o.name = Path.GetFileName(path);
                if (o != null) s_Cache[key] = o;
                return o;
            }
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string full = Path.Combine(Root, path ?? "");
            if (Directory.Exists(full))
                return Directory.GetFiles(full).Where(f => !f.EndsWith(".meta"))
                    .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(o => o != null).ToArray();
            string dir = Path.GetDirectoryName(full);
            bool exists = Directory.Exists(dir) && Directory.GetFiles(dir).Any(f => Path.GetFileNameWithoutExtension(f).Equals(Path.GetFileName(full), StringComparison.OrdinalIgnoreCase));
            T one = exists ? Load<T>(path) : null;
            return one != null ? new[] { one } : new T[0];
        }

        /// <summary>The asset arrives on the next frame.</summary>
        public static ResourceRequest LoadAsync(string path)
        {
            var r = new ResourceRequest();
            EngineLoop.Post(() => { r.m_Asset = Load(path); r.isDone = true; });
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Frees nothing, and the cache keeps every loaded asset; Unity unloads the assets that
            // nothing references any more.
            return new AsyncOperation { isDone = true };
        }

        static Object Placeholder(Type t)
        {
            if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(2, 2);
            if (t == typeof(AudioClip)) return new AudioClip();
            return null;
        }

        static Object FromFile(string file, Type want)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object o = null;
            if (s_TextExt.Contains(ext)) o = new TextAsset(File.ReadAllBytes(file));
            else if (ext == ".asset") o = LoadScriptable(File.ReadAllText(file), want);
            else if (s_ImageExt.Contains(ext))
            {
                var tex = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
                tex.LoadImage(File.ReadAllBytes(file));
                o = want == typeof(Sprite) || want == typeof(Object) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : (Object)tex;
            }
            else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") o = new AudioClip();
            return o != null && want.IsInstanceOfType(o) ? o : null;
        }

        static Object LoadScriptable(string json, Type want)
        {
            string script = JObject.Parse(json).Value<string>("m_Script");
            Type t = typeof(ScriptableObject).IsAssignableFrom(want) && want != typeof(ScriptableObject) ? want
                : AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                    .FirstOrDefault(x => typeof(ScriptableObject).IsAssignableFrom(x) && (x.FullName == script || x.Name == script));
            ScriptableObject so = t == null ? null : ScriptableObject.CreateInstance(t);
            if (so != null) JsonUtility.FromJsonOverwrite(json, so);
            return so;
        }
    }

    /// <summary>
    /// A download: http(s) to a loopback host with a real GET (other hosts fail without a request),
    /// jar:file://&lt;dataPath&gt;!/assets/&lt;p&gt; from &lt;streamingAssetsPath&gt;/&lt;p&gt;, and file://. The result is
    /// handed over on the frame loop, so isDone turns true at a frame's start.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool m_Done;
        byte[] m_Bytes;
        string m_Error;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                Task.Run(() => Fetch(url));
            else
            {
                byte[] data = null; string error = null;
                try { data = File.ReadAllBytes(LocalPath(url)); }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                { error = "Couldn't open file " + LocalPath(url); }
                Finish(data, error);
            }
        }

        public string url { get; }
        public bool isDone => m_Done;
        public string error => m_Error;
        public byte[] bytes => m_Bytes ?? new byte[0];
        public string text => Decode(m_Bytes);
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(m_Bytes); return t; }
        }
        public override bool keepWaiting => !m_Done;

        internal static string Decode(byte[] b)
        {
            if (b == null || b.Length == 0) return "";
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }

        static string LocalPath(string url)
        {
            int bang = url.IndexOf("!/assets/", StringComparison.Ordinal);
            if (url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase) && bang >= 0)
                return Path.Combine(Application.streamingAssetsPath, Uri.UnescapeDataString(url.Substring(bang + "!/assets/".Length)));
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return Uri.UnescapeDataString(url.Substring("file://".Length));
            throw new ArgumentException("unsupported URL " + url);
        }

        async Task Fetch(string u)
        {
            try
            {
                var uri = new Uri(u);
                // Unity's WWW requests any reachable host; this stub fails every host that is not
                // loopback.
                if (!uri.IsLoopback) { Finish(null, "Cannot resolve destination host"); return; }
                using (HttpResponseMessage resp = await s_Http.GetAsync(uri))
                {
                    byte[] body = await resp.Content.ReadAsByteArrayAsync();
                    Finish(body, resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase);
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException)
            {
                Finish(null, e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host");
            }
        }

        void Finish(byte[] data, string error)
        {
            EngineLoop.Post(() =>
            {
                m_Bytes = data;
                m_Error = error;
                m_Done = true;
            });
        }
    }
}
