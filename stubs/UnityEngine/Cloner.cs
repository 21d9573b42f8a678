// Stand-in for Unity's Instantiate: clones a GameObject tree, copying each component's serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source;
            if (original is GameObject go)
            {
                source = go;
            }
            else if (original is Component c)
            {
                source = c.gameObject;
            }
            else
            {
                // Unity's Instantiate also clones other Object kinds such as ScriptableObject;
                // this stub accepts only GameObjects and components and throws for the rest.
                throw new ArgumentException("Instantiate: only GameObjects and components can be cloned.");
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneObject(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }

            bool inScene = parent == null || parent.gameObject.m_InScene;
            if (parent != null)
            {
                clone.m_Transform.m_Parent = parent;
                parent.m_Children.Add(clone.m_Transform);
            }
            if (inScene)
            {
                List<GameObject> objects = PlayerLoop.Tree(clone);
                foreach (GameObject o in objects)
                {
                    o.m_InScene = true;
                }
                if (parent == null)
                {
                    PlayerLoop.AddRoot(clone);
                }
                // Register depth-first, then Awake/OnEnable.
                foreach (GameObject o in objects)
                {
                    foreach (Component comp in o.m_Components.ToArray())
                    {
                        PlayerLoop.Register(comp);
                    }
                }
                PlayerLoop.RefreshTree(clone);
            }
            return (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = clone;
            map[source.m_Transform] = clone.m_Transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = clone;
                clone.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childClone = CloneObject(child.m_GameObject, map);
                childClone.m_Transform.m_Parent = clone.m_Transform;
                clone.m_Transform.m_Children.Add(childClone.m_Transform);
            }
            return clone;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(from.GetType()))
            {
                object value = field.GetValue(from);
                if (TryConvert(value, field.FieldType, map, out object copied))
                {
                    field.SetValue(to, copied);
                }
            }
        }

        // Public fields and [SerializeField] ones, from the type down to Component; no delegates or events.
        private static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_FieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsCopyable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            s_FieldCache[type] = fields;
            return fields;
        }

        private static bool IsCopyable(Type type)
        {
            // UnityEvent fields are skipped and keep the clone's own initial value, whereas Unity
            // serializes and copies them with their persistent listeners.
            if (typeof(Delegate).IsAssignableFrom(type) || typeof(UnityEvent).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsCopyable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsCopyable(type.GetGenericArguments()[0]);
            }
            // Any other class field, even one marked [Serializable], is skipped here and keeps the
            // clone's initial value, where Unity's serialization would copy it into the clone.
            return false;
        }

        private static bool TryConvert(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null || type.IsValueType || value is string)
            {
                return true;
            }
            if (value is Object obj)
            {
                // References into the cloned tree point at the clone.
                if (map.TryGetValue(obj, out Object mapped))
                {
                    result = mapped;
                }
                return true;
            }
            if (value is Array array)
            {
                Type elementType = type.GetElementType();
                Array copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    TryConvert(array.GetValue(i), elementType, map, out object element);
                    copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            if (value is IList list)
            {
                Type elementType = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    TryConvert(item, elementType, map, out object element);
                    copy.Add(element);
                }
                result = copy;
                return true;
            }
            return false;
        }
    }
}
