// Stand-in for the Unity engine: only the members that src/, example/ and tests/ call, doing plain
// work in a console. The engine's scene loop (Awake, Start, Update) is run by example/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// The first component of that type on an active object, or null.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject gameObject in GameObject.all)
            {
                T found = gameObject.GetComponent<T>();
                if (found != null && gameObject.activeInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Every object of the loaded scene, in the order they were made.
        /// </summary>
        public static List<GameObject> all = new List<GameObject>();

        public string name;
        public bool activeSelf = true;
        public List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
            activeSelf = value;
        }

        /// <summary>
        /// Unity runs Awake on an added script at once and also adds the components named by
        /// RequireComponent; this stub does neither, so the scene adds required components first
        /// and calls Awake itself.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Looks at the object itself, then its children in order.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too, unlike Unity's default, which skips inactive
            // objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public string name { get { return gameObject.name; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public List<Transform> children = new List<Transform>();

        public void SetParent(Transform newParent)
        {
            // The old parent keeps this transform in its children list, unlike Unity, which moves
            // it.
            parent = newParent;
            newParent.children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class MonoBehaviour : Component
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    /// <summary>
    /// Scripts with a lower order get their Awake, Start and Update before the others.
    /// </summary>
    public class DefaultExecutionOrder : Attribute
    {
        public int order;

        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }
    }

    public class AudioSource : Component
    {
        public bool mute;

        public void Play()
        {
            // Prints the object's name in place of playing a clip, and nothing when muted, where
            // Unity plays a muted source silently.
            if (!mute)
            {
                Console.WriteLine("sound: " + name);
            }
        }
    }

    public class Animator : Component
    {
        /// <summary>
        /// Does nothing; Unity sets the trigger on the animator's controller.
        /// </summary>
        public void SetTrigger(string name)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        public static string identifier = "com.example.numberpuzzle";

        public static void OpenURL(string url)
        {
            Console.WriteLine("open: " + url);
        }
    }

    /// <summary>
    /// Keeps its strings in a file in the working folder, so the next start loads what the last
    /// one saved.
    /// </summary>
    public static class PlayerPrefs
    {
        public const string path = "PlayerPrefs.json";

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static string GetString(string key)
        {
            Read().TryGetValue(key, out string value);
            return value ?? "";
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllText(path, JsonSerializer.Serialize(prefs));
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// Leaves max out; gives min where max is not above it.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static int Abs(int value)
        {
            return Math.Abs(value);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Image : Component
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject;

        public EventSystem()
        {
            current = this;
        }
    }
}
