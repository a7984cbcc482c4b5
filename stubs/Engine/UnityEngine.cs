// Stand-in for Unity's engine (UnityEngine): objects, components and their lifecycle, frames, PlayerPrefs, Debug, JsonUtility, Input and materials.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = (original as GameObject ?? ((Component)(Object)original).gameObject).Copy(parent, map);
            copy.name += "(Clone)";
            foreach (var component in map.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(Fields))
                    {
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var own))
                        {
                            field.SetValue(component, own);
                        }
                    }
                }
            }
            if (copy.activeInHierarchy)
            {
                copy.Enable();
            }
            return (T)map[original];
        }

        /// <summary>
        /// Removes the object at once, calls no OnDisable or OnDestroy, and throws for a component;
        /// Unity accepts components and defers destruction to the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).Remove();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string name;
        public readonly Transform transform;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            return scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// Deactivating calls no OnDisable on the object's behaviours, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy)
            {
                Enable();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Enable();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal void Enable()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Enable();
            }
            foreach (var child in transform.children.Where(c => c.gameObject.active).ToArray())
            {
                child.gameObject.Enable();
            }
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { active = active };
            copy.transform.position = transform.position;
            copy.transform.parent = parent;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (var component in components.Skip(1))
            {
                var own = component.Copy();
                own.gameObject = copy;
                copy.components.Add(own);
                map[component] = own;
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Copy(copy.transform, map);
            }
            return copy;
        }

        internal void Remove()
        {
            scene.Remove(this);
            transform.parent = null;
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Remove();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// A shallow copy: reference fields such as lists are shared with the original, and
        /// non-serialized fields are copied too, whereas Unity's Instantiate clones serialized data
        /// only.
        /// </summary>
        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal void Enable()
        {
            if (Host.awake.Add(this))
            {
                Call("Awake");
            }
            Call("OnEnable");
        }

        internal void Call(string method, params object[] args)
        {
            try
            {
                GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal virtual void EndOfFrame()
        {
        }

        /// <summary>
        /// Runs the whole coroutine at once, blocking on each AsyncOperation and ignoring any other
        /// yielded value; Unity resumes a coroutine across frames and returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                (routine.Current as AsyncOperation)?.task.GetAwaiter().GetResult();
            }
        }
    }

    public class AsyncOperation
    {
        internal Task task;
    }

    public static class Host
    {
        internal static readonly HashSet<MonoBehaviour> awake = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static void NewScene()
        {
            GameObject.scene.Clear();
            awake.Clear();
            started.Clear();
        }

        public static void Press(KeyCode key)
        {
            keys.Add(key);
        }

        public static void RunFrame()
        {
            var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var behaviour in behaviours.Where(started.Add))
            {
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours)
            {
                behaviour.Call("Update");
            }
            foreach (var behaviour in behaviours)
            {
                behaviour.EndOfFrame();
            }
            keys.Clear();
        }
    }

    public enum KeyCode
    {
        K = 107
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.keys.Contains(key);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for this process only, whereas Unity's PlayerPrefs persist between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return ints.GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            // Prints only the exception's type name and message, without the stack trace that
            // Unity logs.
            Log(exception.GetType().Name + ": " + exception.Message);
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            // System.Text.Json writes public fields and public properties but skips private
            // [SerializeField] fields, while Unity's ToJson writes serialized fields only and no
            // properties.
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return (T)Fill(JsonSerializer.Deserialize<T>(json, options));
        }

        static object Fill(object value)
        {
            foreach (var field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType.IsClass && field.FieldType != typeof(string))
                {
                    field.SetValue(value, Fill(field.GetValue(value) ?? Activator.CreateInstance(field.FieldType)));
                }
            }
            return value;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            mainTextureOffset = source.mainTextureOffset;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material instance;

        /// <summary>
        /// The copy keeps only the offset and colour, and sharedMaterial still returns the original
        /// afterwards; in Unity, reading material also makes the copy the renderer's shared
        /// material.
        /// </summary>
        public Material material => instance ??= new Material(sharedMaterial);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
