// Stand-in for the Unity engine, which cannot be had here: scene objects, their components and
// hierarchy, Instantiate and Destroy, with only the members that the game scripts and the start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>
        /// Copies a GameObject, or a component's GameObject, with all its children, as the engine's
        /// serializer does: public fields are copied, references into the copied hierarchy point at
        /// the copy's part, and each public List or array is a list of its own, empty where null.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, copies);
                }
            }
            // The rotation argument is ignored here, unlike Unity, which gives the copy that
            // rotation. The copy also keeps the original's name, where Unity adds "(Clone)".
            copy.transform.position = position;
            return copies[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { layer = source.layer };
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                copies[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform)
            {
                copy.transform.Attach(CopyTree(child.gameObject, copies).transform);
            }
            return copy;
        }

        static void CopyFields(object source, object copy, Dictionary<Object, Object> copies)
        {
            // Only public fields are copied here, unlike Unity, which also copies private fields
            // marked SerializeField.
            foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(source);
                Type type = field.FieldType;
                if (type.IsArray && type.GetArrayRank() == 1)
                {
                    Array from = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                    Array to = Array.CreateInstance(type.GetElementType(), from.Length);
                    for (int i = 0; i < from.Length; i++)
                    {
                        to.SetValue(Remap(from.GetValue(i), copies), i);
                    }
                    value = to;
                }
                else if (typeof(IList).IsAssignableFrom(type) && !type.IsArray)
                {
                    var to = (IList)Activator.CreateInstance(type);
                    foreach (object item in (IList)value ?? to)
                    {
                        to.Add(Remap(item, copies));
                    }
                    value = to;
                }
                else
                {
                    value = Remap(value, copies);
                }
                field.SetValue(copy, value);
            }
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            return value is Object original && copies.TryGetValue(original, out Object copy) ? copy : value;
        }

        /// <summary>
        /// The object goes at the end of the frame, or once the delay has passed.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if ((object)obj != null)
            {
                Engine.destroys.Add((obj, Engine.time + t));
            }
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        /// <summary>
        /// The objects of type T in the scene that are active in the hierarchy.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in GameObject.scene.Where(go => go.activeInHierarchy).ToList())
            {
                if (go is T asT)
                {
                    found.Add(asT);
                }
                found.AddRange(go.components.OfType<T>());
            }
            return found.ToArray();
        }

        static bool IsNull(Object obj)
        {
            return (object)obj == null || obj.destroyed;
        }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            // The Transform is kept out of the components list, so GetComponent<Transform>() gives
            // null in this stub, unlike Unity, which returns it.
            transform = new Transform { gameObject = this };
            scene.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes here; unlike Unity, no OnEnable or OnDisable is called.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            // No Awake or OnEnable is called when a component is added here, unlike Unity, which
            // calls them at once on an active object.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            transform.destroyed = true;
            foreach (Transform child in transform)
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            transform.parent?.children.Remove(transform);
            scene.Remove(this);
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

        internal override void DestroyNow()
        {
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Calls the named method, private ones too, once the delay has passed.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.time + time));
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public Vector3 position
        {
            // World position here is the parent's position plus the local one, ignoring the
            // parent's rotation and scale, unlike Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = null;
                value?.Attach(this);
                position = world;
            }
        }

        internal void Attach(Transform child)
        {
            child.parentTransform = this;
            children.Add(child);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 to = worldPosition - position;
            // Only the turn about the vertical axis is set here, so the target's height is
            // ignored, unlike Unity, which also tilts toward it.
            localEulerAngles = new Vector3(0, (float)(Math.Atan2(to.x, to.z) * 180 / Math.PI), 0);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }
}
