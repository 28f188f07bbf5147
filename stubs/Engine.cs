// Stand-in for the Unity engine's player loop, not Unity itself: what the start needs to run the
// scripts of src/ (frames, messages, coroutines, the mouse, Unity's copying of serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the stand-in: the scene's objects and the frame loop that drives them.
    /// </summary>
    public static class Engine
    {
        internal const float step = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();

        internal static readonly bool[] buttons = new bool[3];

        static readonly HashSet<Component> started = new HashSet<Component>();

        static readonly List<(IEnumerator routine, int frame, float time)> waiting = new List<(IEnumerator, int, float)>();

        static readonly string[] mouseMessages = { "OnMouseDown", "OnMouseUp", "OnMouseEnter", "OnMouseExit" };

        static int frame;

        static float time;

        static (int x, int y)? pointer;

        static GameObject hovered;

        static bool click;

        /// <summary>
        /// Empties the scene, for a new one to be built.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            started.Clear();
            waiting.Clear();
            Array.Clear(buttons);
            pointer = null;
            hovered = null;
            click = false;
        }

        /// <summary>
        /// Moves the mouse over grid cell (x, y).
        /// </summary>
        public static void Point(int x, int y)
        {
            pointer = (x, y);
        }

        /// <summary>
        /// The mouse button goes down in the next frame; the left one also clicks what is under the mouse.
        /// </summary>
        public static void Press(int button)
        {
            buttons[button] = true;
            click |= button == 0;
        }

        /// <summary>
        /// True while a coroutine is waiting or a component has not had its Start.
        /// </summary>
        public static bool Busy => waiting.Count > 0 || Behaviours().Any(b => !started.Contains(b));

        /// <summary>
        /// One frame: mouse messages, Start for new components, Update, then the coroutines that are due.
        /// </summary>
        public static void Frame()
        {
            frame++;
            time += step;
            GameObject under = pointer == null ? null : objects
                .Where(o => o.active && Math.Round(o.transform.position.x) == pointer.Value.x && Math.Round(o.transform.position.y) == pointer.Value.y)
                .Where(o => mouseMessages.Any(m => o.components.Any(c => Handler(c, m) != null)))
                .OrderBy(o => o.transform.position.z).FirstOrDefault();
            if (under != hovered)
            {
                Send(hovered, "OnMouseExit");
                hovered = under;
                Send(hovered, "OnMouseEnter");
            }
            if (click)
            {
                Send(hovered, "OnMouseDown");
                Send(hovered, "OnMouseUp");
            }
            List<Component> live = Behaviours().ToList();
            foreach (Component b in live.Where(b => started.Add(b)))
            {
                Call(b, "Start");
            }
            foreach (Component b in live)
            {
                Call(b, "Update");
            }
            foreach (var due in waiting.Where(w => w.frame <= frame && w.time <= time).ToList())
            {
                waiting.Remove(due);
                Step(due.routine);
            }
            Array.Clear(buttons);
            click = false;
        }

        /// <summary>
        /// Runs a routine up to its next yield: null or a number waits a frame, WaitForSeconds its time.
        /// </summary>
        internal static void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                waiting.Add((routine, frame + 1, routine.Current is WaitForSeconds w ? time + w.seconds : 0));
            }
        }

        /// <summary>
        /// Makes a component as Unity does, also one with no parameterless constructor.
        /// </summary>
        internal static Component Create(Type type)
        {
            return (Component)(type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type));
        }

        /// <summary>
        /// Copies the public fields as Unity's serializer does: each List is the copy's own, never null.
        /// </summary>
        internal static Component Copy(Component original)
        {
            Component copy = Create(original.GetType());
            foreach (FieldInfo field in original.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(original);
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    value = value == null ? Activator.CreateInstance(field.FieldType) : Activator.CreateInstance(field.FieldType, value);
                }
                field.SetValue(copy, value);
            }
            return copy;
        }

        static IEnumerable<Component> Behaviours()
        {
            return Object.FindObjectsOfType<MonoBehaviour>();
        }

        static void Send(GameObject target, string message)
        {
            foreach (Component c in target?.components.ToList() ?? new List<Component>())
            {
                Call(c, message);
            }
        }

        static void Call(Component target, string message)
        {
            Handler(target, message)?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>
        /// Message methods may be private and declared on a base class.
        /// </summary>
        static MethodInfo Handler(Component target, string message)
        {
            for (Type type = target.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }
    }
}
