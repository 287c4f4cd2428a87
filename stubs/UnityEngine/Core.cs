// Stand-in for Unity's Time, Debug, Application, LayerMask, PlayerPrefs, the inspector attributes
// and the small enums the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)Engine.time; }
        }

        public static float deltaTime
        {
            get { return Engine.delta; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)Engine.levelTime; }
        }
    }

    /// <summary>Writes to the console.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR: " + message);
        }

        public static void Assert(bool condition)
        {
            Assert(condition, "Assertion failed");
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                LogError(message);
            }
        }
    }

    public static class Application
    {
        public static string identifier
        {
            // This is a fixed string, while Unity returns the application identifier set in the
            // player settings.
            get { return "com.example.voxelarena"; }
        }
    }

    public static class LayerMask
    {
        /// <summary>-1 for a name the layer table does not hold.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            return Engine.Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }

    /// <summary>Saved values in memory; Save writes them to the host's key=value file, if it named one.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        /// <summary>Host only: keeps the values in that file, and loads what it holds.</summary>
        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path).Where(l => l.Contains('=')))
            {
                string key = line.Substring(0, line.IndexOf('=')), text = line.Substring(key.Length + 1);
                int i;
                float f;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    values[key] = i;
                else if (text.Contains('.') && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    values[key] = f;
                else
                    values[key] = text;
            }
        }

        /// <summary>Host only: every saved key and value.</summary>
        public static IEnumerable<KeyValuePair<string, object>> Entries
        {
            get { return values.OrderBy(v => v.Key); }
        }

        internal static void Reset()
        {
            values.Clear();
            file = null;
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Save()
        {
            if (file == null)
            {
                return;
            }
            File.WriteAllLines(file, values.Select(v => v.Key + "=" + (v.Value is float ? ((float)v.Value).ToString("0.0######", CultureInfo.InvariantCulture) : Convert.ToString(v.Value, CultureInfo.InvariantCulture))));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, while Unity's attribute keeps it in its header field for the
        /// inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum ForceMode
    {
        Force,
        Impulse
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.sceneIndex };
        }

        /// <summary>Ends every object not kept by DontDestroyOnLoad; the host then builds the scene.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // The old scene's objects end within this call, while Unity finishes a LoadScene on
            // the next frame.
            Engine.LoadScene(sceneBuildIndex);
        }
    }
}
