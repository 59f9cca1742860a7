// Stand-in for Unity's small types (not Unity): colours, maths, input fed by the host, player
// prefs in a file, JSON over System.Text.Json, the camera, the animator and the attributes used.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
    public struct Color {
        public float r, g, b, a;

        public Color(float r,float g,float b,float a = 1f) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear => new Color(0f,0f,0f,0f);
        public static Color white => new Color(1f,1f,1f,1f);

        public static Color operator *(Color c,float f) {
            return new Color(c.r * f,c.g * f,c.b * f,c.a * f);
        }

        public static Color operator +(Color x,Color y) {
            return new Color(x.r + y.r,x.g + y.g,x.b + y.b,x.a + y.a);
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture,"RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})",r,g,b,a);
        }
    }

    public static class ColorUtility {
        // #RGB, #RGBA, #RRGGBB or #RRGGBBAA.
        public static bool TryParseHtmlString(string htmlString,out Color color) {
            color = Color.clear;
            if( htmlString == null || !htmlString.StartsWith("#") ) return false;
            var hex = htmlString.Substring(1);
            if( hex.Length == 3 || hex.Length == 4 ) {
                hex = string.Concat(Array.ConvertAll(hex.ToCharArray(),ch => new string(ch,2)));
            }
            if( hex.Length == 6 ) hex += "FF";
            if( hex.Length != 8 || !uint.TryParse(hex,NumberStyles.AllowHexSpecifier,CultureInfo.InvariantCulture,out var v) ) return false;
            color = new Color((v >> 24) / 255f,(v >> 16 & 255) / 255f,(v >> 8 & 255) / 255f,(v & 255) / 255f);
            return true;
        }
    }

    public static class Mathf {
        public static float Log10(float f) => (float)Math.Log10(f);
        public static float Pow(float f,float p) => (float)Math.Pow(f,p);
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp01(float f) => Math.Clamp(f,0f,1f);
    }

    public static class Random {
        static readonly System.Random random = new System.Random();

        public static int Range(int min,int max) => random.Next(min,max);
        public static float Range(float min,float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug {
        public static void LogError(object message) {
            Console.Error.WriteLine(message);
        }
    }

    public static class Screen {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; private set; }

        /// <summary>
        /// Unity applies a new resolution when the current frame ends; here width, height and
        /// fullScreen change at once.
        /// </summary>
        public static void SetResolution(int w,int h,bool full) {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public class Camera : Behaviour {
        public Color backgroundColor;

        /// <summary>
        /// Unlike Unity, which returns the first enabled camera tagged MainCamera, this gives the
        /// Camera of the first active object in Player.Objects, whatever its tag.
        /// </summary>
        public static Camera main => Player.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Animator : Behaviour {
        readonly Dictionary<string,object> parameters = new Dictionary<string,object>();

        public void SetBool(string name,bool value) => parameters[name] = value;
        public void SetInteger(string name,int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name,out var v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name,out var v) ? (int)v : 0;
    }

    public class CanvasGroup : Behaviour {
    }

    public class Sprite : Object {
        public Sprite(string name) {
            this.name = name;
        }
    }

    public class TextAsset : Object {
        public TextAsset(string text) {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class WaitForEndOfFrame {
    }

    public enum KeyCode {
        None = 0, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }

    public static class Input {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        // The host presses keys for the next frame: each is down and held in it.
        public static void Press(params KeyCode[] pressed) => keys.UnionWith(pressed);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        internal static void EndFrame() => keys.Clear();
    }

    public enum SystemLanguage {
        English = 10, Japanese = 22
    }

    public static class Application {
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
    }

    public static class GUIUtility {
        /// <summary>
        /// This is a plain string in memory, not the system clipboard that Unity uses.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }

    // Kept in PlayerPrefs.json in the working folder, written on each change.
    public static class PlayerPrefs {
        const string FILE = "PlayerPrefs.json";
        static Dictionary<string,JsonElement> prefs;

        static Dictionary<string,JsonElement> Prefs =>
            prefs ??= File.Exists(FILE) ? JsonSerializer.Deserialize<Dictionary<string,JsonElement>>(File.ReadAllText(FILE)) : new Dictionary<string,JsonElement>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static string GetString(string key) {
            return Prefs.TryGetValue(key,out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : string.Empty;
        }

        public static float GetFloat(string key,float defaultValue) {
            return Prefs.TryGetValue(key,out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        }

        public static void SetString(string key,string value) => Set(key,value);
        public static void SetFloat(string key,float value) => Set(key,value);

        public static void DeleteAll() {
            prefs = new Dictionary<string,JsonElement>();
            Set(null,null);
        }

        static void Set(string key,object value) {
            if( key != null ) Prefs[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(FILE,JsonSerializer.Serialize(Prefs));
        }
    }

    public static class JsonUtility {
        /// <summary>
        /// Unlike Unity's JsonUtility, System.Text.Json here also writes public properties and
        /// skips private [SerializeField] fields. Bad input to FromJson throws JsonException rather
        /// than Unity's ArgumentException.
        /// </summary>
        public static string ToJson(object obj,bool prettyPrint) {
            return JsonSerializer.Serialize(obj,obj.GetType(),new JsonSerializerOptions { IncludeFields = true, WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) {
            return JsonSerializer.Deserialize<T>(json,new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public class SerializeField : Attribute {
    }

    public class HideInInspector : Attribute {
    }

    public class ExecuteInEditMode : Attribute {
    }

    public abstract class PropertyAttribute : Attribute {
    }

    public class TextAreaAttribute : PropertyAttribute {
        public TextAreaAttribute(int minLines,int maxLines) {
        }
    }

    [AttributeUsage(AttributeTargets.Class,AllowMultiple = true)]
    public class RequireComponent : Attribute {
        /// <summary>
        /// The type is ignored: unlike in Unity, adding a component with this attribute adds no
        /// required component.
        /// </summary>
        public RequireComponent(Type type) {
        }
    }
}

namespace UnityEngine.Serialization {
    public class FormerlySerializedAsAttribute : System.Attribute {
        public FormerlySerializedAsAttribute(string oldName) {
        }
    }
}
