// Stand-in for the Unity engine, not Unity itself: only the members that src/ calls, written for
// this project so that its scripts build and run without the engine. Engine.cs runs the frames.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything in a scene.
    /// </summary>
    public class Object
    {
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// Clones the object with all its components at the position, named after the original.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The clone is always active and the rotation is ignored, unlike Unity, which keeps an
            // inactive original inactive and applies the rotation.
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            foreach (Component component in original.components)
            {
                clone.Attach(Engine.Copy(component));
            }
            return clone;
        }

        public static void Destroy(Object obj)
        {
            // Removal happens at once and a component passed in stays, unlike Unity, which
            // destroys at the end of the frame and can remove a single component.
            Engine.objects.Remove(obj as GameObject);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.active).SelectMany(o => o.components).OfType<T>().ToArray();
        }

        /// <summary>
        /// Only null tests false here; in Unity a destroyed object also tests false and equals
        /// null.
        /// </summary>
        public static implicit operator bool(Object obj) => obj is not null;

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !ReferenceEquals(a, b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();
    }

    /// <summary>
    /// An object in the scene; an inactive one gets no messages and serves as a prefab.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly System.Collections.Generic.List<Component> components = new System.Collections.Generic.List<Component>();

        internal bool active = true;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            // No Awake is called, unlike Unity, which runs it as the component is added.
            return (T)Attach(Engine.Copy(Engine.Create(typeof(T))));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine at once up to its first yield; the frames resume it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(routine);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// t is clamped to 0..1, so at 1 or more the result is exactly b.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x * (1 - t) + b.x * t, a.y * (1 - t) + b.y * t, a.z * (1 - t) + b.z * t);
        }

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step every frame, unlike Unity, where it is the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime => Engine.step;
    }

    public static class Input
    {
        public static bool GetMouseButtonDown(int button)
        {
            return Engine.buttons[button];
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
