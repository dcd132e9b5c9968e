// Stand-in for the Unity engine: only the members that the menu scripts call, plus the few that the
// example start needs to play the engine's part. Where the device would act, it prints what it did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject
    {
        public string name;
        public bool activeSelf = true;
        List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        // The stand-in has no hierarchy of objects, so only the object itself is searched.
        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponent<T>();
        }

        // Calls the method of that name, private ones too, on each script of this object.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component component in components)
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (component is MonoBehaviour && method != null)
                {
                    method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
                    received = true;
                }
            }
            if (!received)
            {
                Console.WriteLine("SendMessage " + methodName + " has no receiver on " + name);
            }
        }
    }

    // Every value is written through to a file in the working folder and read back at the next start.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, object> values = Load();

        static Dictionary<string, object> Load()
        {
            Dictionary<string, object> loaded = new Dictionary<string, object>();
            if (File.Exists(FileName))
            {
                foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FileName)))
                {
                    loaded[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
                }
            }
            return loaded;
        }

        static void Save()
        {
            File.WriteAllText(FileName, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object value) && value is int number ? number : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object value) && value is string text ? text : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        // Not in Unity: the start holds or releases a key with this, where a device has a keyboard.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            Console.WriteLine("[app] quit");
            quitting?.Invoke();
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("[url] " + url);
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Camera : Component
    {
        // The camera added last stands for the scene's main camera.
        public static Camera main;

        public Camera()
        {
            main = this;
        }
    }

    public class AudioSource : Component
    {
        public bool mute;
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("[log] " + message);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Toggle : Component
    {
        /// <summary>
        /// Setting isOn in this stub only stores the value. In Unity the setter also raises the
        /// toggle's onValueChanged event, so here nothing runs until a caller invokes the handler
        /// itself.
        /// </summary>
        public bool isOn;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Slider : Component
    {
        /// <summary>
        /// A plain field in this stub: any number is kept as given. Unity's Slider clamps value to
        /// its minValue and maxValue and raises onValueChanged when the value changes.
        /// </summary>
        public float value;
    }

    public class InputField : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// This stub only prints the scene name. Unity loads the scene and, in the default single
        /// mode, unloads the current scene with its objects, so the menu objects stay alive here
        /// after a race starts.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Console.WriteLine("[scene] loaded " + sceneName);
        }
    }
}
