// Stand-in for the copying Unity's Object.Instantiate does (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject hierarchy: each component a fresh instance (field initialisers run)
    /// with its serialized fields copied (public or [SerializeField]; every field for the
    /// stand-ins' own classes). References into the copied hierarchy point at the copies; lists,
    /// arrays and [Serializable] classes are copied; delegates on copied objects are rebound.
    /// </summary>
    internal sealed class Cloner
    {
        const int MaxDepth = 10;
        static readonly Assembly s_standIn = typeof(Object).Assembly;

        readonly Dictionary<Object, Object> m_map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        readonly List<Component> m_sources = new List<Component>();

        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion rotation) where T : Object
        {
            // Only a GameObject or a component can be copied in this stub; Unity's Instantiate
            // also clones other objects such as ScriptableObjects or materials, where this throws.
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null || !original)
            {
                throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or component.");
            }
            var cloner = new Cloner();
            GameObject root = cloner.CreateTree(source, null);
            root.name = source.name + "(Clone)";
            foreach (Component from in cloner.m_sources)
            {
                cloner.CopyFields(from, cloner.m_map[from], 0);
            }

            Transform t = root.transform, sourceTransform = source.transform;
            if (worldPositionStays)
            {
                t.position = sourceTransform.position;
                t.rotation = sourceTransform.rotation;
                t.localScale = sourceTransform.lossyScale;
            }
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation;
            }
            // Held as a prefab while built, so Awake runs only now, on the finished copy.
            root.m_isPrefab = false;
            Engine.AwakeTree(root);
            return original is GameObject ? (T)(Object)root : (T)cloner.m_map[original];
        }

        GameObject CreateTree(GameObject source, Transform parent)
        {
            var go = new GameObject(source.name);
            go.m_isPrefab = parent == null;
            go.m_activeSelf = source.m_activeSelf;
            go.tag = source.tag;
            if (source.transform is RectTransform) go.AddComponent<RectTransform>();
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.CopyLocal(source.transform);
            m_map[source] = go;
            foreach (Component from in source.m_components)
            {
                if (!from.IsAlive) continue;
                Component copy = from is Transform ? go.transform : (Component)Activator.CreateInstance(from.GetType(), true);
                if (copy != go.transform) go.Attach(copy);
                m_map[from] = copy;
                m_sources.Add(from);
            }
            foreach (Transform child in source.transform)
            {
                CreateTree(child.gameObject, go.transform);
            }
            return go;
        }

        void CopyFields(object from, object to, int depth)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = from.GetType(); t != typeof(object) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                bool all = t.Assembly == s_standIn;
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (!all && (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))))
                    {
                        continue;
                    }
                    object value;
                    if (TryCopy(field.GetValue(from), all, depth, out value)) field.SetValue(to, value);
                }
            }
        }

        // False when a script's field holds what Unity would not serialize: it keeps its initial value.
        bool TryCopy(object value, bool all, int depth, out object copy)
        {
            copy = value;
            if (value == null || value is string) return true;
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                if (m_map.TryGetValue(obj, out mapped)) copy = mapped;
                return true;
            }
            Type type = value.GetType();
            if (type.IsValueType) return true;
            // Delegates are copied and rebound to the clones here, unlike Unity, which does not
            // serialize delegates, so a cloned script's delegate fields keep their initial values.
            var function = value as Delegate;
            if (function != null)
            {
                copy = Rebind(function);
                return true;
            }
            if (depth >= MaxDepth) return all;
            var array = value as Array;
            if (array != null)
            {
                Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; ++i)
                {
                    object element;
                    if (TryCopy(array.GetValue(i), all, depth + 1, out element)) newArray.SetValue(element, i);
                }
                copy = newArray;
                return true;
            }
            bool canCreate = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            var list = value as IList;
            if (list != null && type.IsGenericType && canCreate)
            {
                var newList = (IList)Activator.CreateInstance(type);
                foreach (object element in list)
                {
                    object newElement;
                    if (TryCopy(element, all, depth + 1, out newElement)) newList.Add(newElement);
                }
                copy = newList;
                return true;
            }
            var dictionary = value as IDictionary;
            if (dictionary != null && all && canCreate)
            {
                var newDictionary = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    object newValue;
                    if (TryCopy(entry.Value, all, depth + 1, out newValue)) newDictionary[entry.Key] = newValue;
                }
                copy = newDictionary;
                return true;
            }
            bool isOwnClass = type.Assembly == s_standIn
                || (type.IsDefined(typeof(SerializableAttribute), false) && !type.Assembly.GetName().Name.StartsWith("System"));
            if (isOwnClass && canCreate)
            {
                copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, depth + 1);
                return true;
            }
            return all;
        }

        Delegate Rebind(Delegate function)
        {
            Delegate result = null;
            foreach (Delegate part in function.GetInvocationList())
            {
                var target = part.Target as Object;
                Object mapped = null;
                bool rebind = target != null && m_map.TryGetValue(target, out mapped);
                result = Delegate.Combine(result, rebind ? Delegate.CreateDelegate(part.GetType(), mapped, part.Method) : part);
            }
            return result;
        }
    }
}
