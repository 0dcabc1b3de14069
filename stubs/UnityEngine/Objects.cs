// Stand-in for Unity: objects, components and the transform hierarchy, Instantiate and Destroy, and the
// inspector attributes. Scene objects live in Engine.objects; a prefab (Engine.Prefab) is kept out of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public override string ToString() => name;

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.rotation);

        // A copy of the object with its components and their field values, put live into the scene.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            Console.WriteLine($"[novo] {copy.name} em {position}");
            // Only components are copied here. Child transforms are not, unlike Unity, which
            // clones the whole hierarchy. MemberwiseClone is also shallow, so a field that pointed
            // to another component of the original still points there, whereas Unity redirects it
            // to the clone.
            foreach (Component component in original.components.Where(c => c is not Transform))
            {
                Component clone = (Component)component.MemberwiseClone();
                if (clone is MonoBehaviour behaviour) behaviour.started = false;
                copy.Attach(clone);
            }
            return copy;
        }

        // Gone at the end of the frame.
        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

        public static T FindFirstObjectByType<T>() where T : Object => Engine.Components<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject") : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            if (inScene) Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only sets the flag and sends no OnEnable or OnDisable message, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            FillSerializedFields(component);
            return (T)Attach(component);
        }

        // Like Unity's serializer: no serialized array, string, list, UnityEvent or [Serializable] class is left null.
        static void FillSerializedFields(object target)
        {
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type type = field.FieldType;
                if (field.GetValue(target) != null || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    continue;
                if (type.IsArray)
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (type == typeof(string))
                    field.SetValue(target, "");
                else if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
                         && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(type);
                    FillSerializedFields(value);
                    field.SetValue(target, value);
                }
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

        public T GetComponentInChildren<T>()
        {
            if (gameObject.activeInHierarchy && gameObject.TryGetComponent(out T found))
                return found;
            foreach (Transform child in transform.children)
                if ((found = child.GetComponentInChildren<T>()) != null)
                    return found;
            return default;
        }

        /// <summary>
        /// Inactive parents are searched too, unlike Unity, whose default search skips inactive
        /// objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.TryGetComponent(out T found))
                    return found;
            return default;
        }
    }

    // Positions are world positions; moving a parent moves its children with it.
    public class Transform : Component
    {
        Vector3 worldPosition;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// This is a plain field: setting it neither turns nor moves the children, unlike Unity,
        /// where rotating a parent carries its children round with it.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children)
                    child.position += delta;
            }
        }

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

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => rotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void StopAllCoroutines() => Engine.coroutines.ForEach(c => c.done |= c.owner == this);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
