// Stand-in for the Unity engine: time, input, screen and camera, application and scenes, saved
// preferences, resources, the web request, 2D line casts and the Android bridge (which only prints).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>0 freezes game time, and with it WaitForSeconds and Invoke.</summary>
        public static float timeScale = 1f;
    }

    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>One finger, as on a phone; mouse button 0 and mousePosition follow it. The host sets
    /// the touch and key events; each lasts one frame.</summary>
    public static class Input
    {
        static bool touching;
        static Touch touch;
        static KeyCode keyUp;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return touching ? 1 : 0; } }
        /// <summary>
        /// The index is ignored, even when touchCount is 0; Unity returns the touch at that index.
        /// </summary>
        public static Touch GetTouch(int index) { return touch; }
        public static bool GetKeyUp(KeyCode key) { return keyUp == key && key != KeyCode.None; }
        /// <summary>
        /// The button number is ignored here, unlike Unity, which reports each button apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return touching && touch.phase != TouchPhase.Ended; }
        public static bool GetMouseButtonDown(int button) { return touching && touch.phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return touching && touch.phase == TouchPhase.Ended; }

        public static void SetTouch(TouchPhase phase, float x, float y)
        {
            touching = true;
            touch.phase = phase;
            touch.position = new Vector2(x, y);
            mousePosition = new Vector3(x, y, 0);
        }

        public static void ReleaseKey(KeyCode key) { keyUp = key; }

        internal static void EndFrame()
        {
            keyUp = KeyCode.None;
            if (touch.phase == TouchPhase.Ended) touching = false;
            else touch.phase = TouchPhase.Stationary;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 540 by 960, where Unity reports the real display size.
        /// </summary>
        public static int width { get { return 540; } }
        public static int height { get { return 960; } }
        public static bool fullScreen = true;
    }

    /// <summary>Maps screen pixels to world units one to one, the screen centre at the origin.</summary>
    public class Camera : Behaviour
    {
        public float aspect = (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
                        return go.GetComponent<Camera>();
                return null;
            }
        }

        /// <summary>
        /// Unlike Unity, the camera's position and projection play no part: screen (270, 60) gives
        /// world (0, -420) wherever the camera is.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z); }
    }

    public enum SystemLanguage { English, Vietnamese }

    public static class Application
    {
        static string dataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        public static int targetFrameRate;

        /// <summary>Vietnamese when the LANG variable names it.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Unity reads the device language; here only LANG decides, between English and
                // Vietnamese.
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                return lang.StartsWith("vi", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Vietnamese : SystemLanguage.English;
            }
        }

        /// <summary>The host sets the folder; saves and preferences live there.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            // Unity's property is read-only; setting it here drops the loaded preferences with any
            // change not yet flushed, and the next read loads the new folder's file.
            set { dataPath = value; PlayerPrefs.Reload(); }
        }

        public static void LoadLevel(string name) { Engine.RequestScene(name); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation load = new AsyncOperation(name);
            Engine.loads.Add(load);
            return load;
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written at the end of a frame that
    /// changed a value.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static bool dirty;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] part = line.Split('\t');
                        if (part.Length != 3) continue;
                        string text = part[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
                        if (part[1] == "int") values[part[0]] = int.Parse(text);
                        else if (part[1] == "float") values[part[0]] = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                        else values[part[0]] = text;
                    }
                return values;
            }
        }

        internal static void Reload() { values = null; dirty = false; }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        static void Set(string key, object value)
        {
            object old;
            if (Values.TryGetValue(key, out old) && old.Equals(value)) return;
            Values[key] = value;
            dirty = true;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        internal static void Flush()
        {
            if (!dirty) return;
            dirty = false;
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string value = Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
                text.Append(pair.Key).Append('\t').Append(kind).Append('\t')
                    .Append(value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t")).Append('\n');
            }
            File.WriteAllText(FilePath, text.ToString());
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object { }

    /// <summary>Reads Resources/ next to the build: a text file gives a TextAsset, an audio file an
    /// AudioClip.</summary>
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, null); }

        public static Object Load(string path, Type type)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(folder)) return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                Object found = null;
                // Only these extensions load; other assets give null, where Unity also loads
                // textures, prefabs and more.
                if (ext == ".txt" || ext == ".json" || ext == ".bytes")
                    found = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3")
                    found = new AudioClip { name = Path.GetFileName(path) };
                if (found != null && (type == null || type.IsInstanceOfType(found))) return found;
            }
            return null;
        }
    }

    public static class SystemInfo
    {
        static string id;

        /// <summary>Stable on a machine: a hash of its machine id or name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id != null) return id;
                string source = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
                return id = Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
    }

    /// <summary>A real HTTP request through HttpClient (POST when it has data), which honours the
    /// standard http_proxy variable. A coroutine that yields it resumes on the next frame with the
    /// answer in hand.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<HttpResponseMessage> request;
        byte[] body;
        string failure;
        bool finished;

        public WWW(string url)
        {
            request = client.GetAsync(url);
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url);
            message.Content = new ByteArrayContent(postData);
            foreach (KeyValuePair<string, string> header in headers)
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            request = client.SendAsync(message);
        }

        internal void Finish()
        {
            if (finished) return;
            finished = true;
            try
            {
                HttpResponseMessage response = request.GetAwaiter().GetResult();
                body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                body = new byte[0];
                failure = e.GetBaseException().Message;
            }
        }

        /// <summary>
        /// Finish waits for the request, so reading before the answer arrives blocks the caller,
        /// which Unity's WWW does not do.
        /// </summary>
        public string error { get { Finish(); return failure; } }
        public string text { get { Finish(); return Encoding.UTF8.GetString(body); } }

        /// <summary>A texture the size the PNG header gives.</summary>
        public Texture2D texture
        {
            get
            {
                Finish();
                bool png = body.Length >= 24 && body[1] == 'P' && body[2] == 'N' && body[3] == 'G';
                if (!png) return new Texture2D(8, 8);
                // Pixels are not decoded, unlike Unity: only the size comes out, width from header
                // bytes 16 to 19 and height from 20 to 23, big-endian.
                return new Texture2D(body[16] << 24 | body[17] << 16 | body[18] << 8 | body[19], body[20] << 24 | body[21] << 16 | body[22] << 8 | body[23]);
            }
        }

        public void Dispose() { }
    }

    /// <summary>The Android activity is not rebuilt: a call only prints "android: METHOD".</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className) { }
        public void Call(string methodName, params object[] args) { Debug.Log("android: " + methodName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        /// <summary>
        /// Unlike Unity, no Java field is read: T is built by a constructor taking the field name,
        /// and a T without one throws.
        /// </summary>
        public T GetStatic<T>(string fieldName) { return (T)Activator.CreateInstance(typeof(T), fieldName); }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;
        public float distance;
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>Each layer name gets a number the first time it is asked for.</summary>
        public static int NameToLayer(string name)
        {
            // An unknown name gets the next number and keeps it, where Unity gives -1.
            int index = names.IndexOf(name);
            if (index >= 0) return index;
            names.Add(name);
            return names.Count - 1;
        }
    }

    public static class Physics2D
    {
        /// <summary>The hits of the segment with the active circle and box colliders, nearest first.</summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 d = end - start;
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (!c.enabled) continue;
                    Vector3 scale = go.transform.localScale;
                    Vector2 centre = (Vector2)go.transform.position + c.offset;
                    // Rotation is ignored for boxes, which Unity turns with the transform.
                    float t = c is CircleCollider2D
                        ? EnterCircle(start, d, centre, ((CircleCollider2D)c).radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y)))
                        : EnterBox(start, d, centre, new Vector2(((BoxCollider2D)c).size.x * Math.Abs(scale.x), ((BoxCollider2D)c).size.y * Math.Abs(scale.y)));
                    if (t < 0 || t > 1) continue;
                    hits.Add(new RaycastHit2D { point = start + d * t, collider = c, distance = d.magnitude * t });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static float EnterCircle(Vector2 s, Vector2 d, Vector2 centre, float r)
        {
            Vector2 f = s - centre;
            float a = d.x * d.x + d.y * d.y, b = 2 * (f.x * d.x + f.y * d.y), c = f.x * f.x + f.y * f.y - r * r;
            if (c <= 0) return 0;
            float disc = b * b - 4 * a * c;
            if (a < 1e-9f || disc < 0) return -1;
            return (-b - (float)Math.Sqrt(disc)) / (2 * a);
        }

        static float EnterBox(Vector2 s, Vector2 d, Vector2 centre, Vector2 size)
        {
            float tMin = 0, tMax = 1;
            float[] start = { s.x, s.y }, dir = { d.x, d.y }, lo = { centre.x - size.x / 2, centre.y - size.y / 2 }, hi = { centre.x + size.x / 2, centre.y + size.y / 2 };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (start[i] < lo[i] || start[i] > hi[i]) return -1;
                    continue;
                }
                float t1 = (lo[i] - start[i]) / dir[i], t2 = (hi[i] - start[i]) / dir[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return -1;
            }
            return tMin;
        }
    }
}
