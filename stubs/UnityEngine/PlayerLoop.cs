// Stand-in for Unity's player loop: runs one frame (Android messages, lifecycle, coroutines, layout, destroys) per RunFrame call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
        }

        private struct AndroidMessage
        {
            public string ObjectName, MethodName, Argument;
            public int Frame;
        }

        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> s_DelayedDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<Type, Messages> s_MessageCache = new Dictionary<Type, Messages>();
        private static readonly List<AndroidMessage> s_AndroidMessages = new List<AndroidMessage>();

        // Runs one frame of deltaTime seconds.
        public static void RunFrame(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();
            DeliverAndroidMessages();
            // Coroutines waiting for the fixed update resume exactly once per frame here, and no
            // FixedUpdate message is ever called, unlike Unity, which runs FixedUpdate and resumes
            // those waits zero or more times a frame on a fixed timestep.
            Coroutines.Resume(Coroutines.WaitKind.FixedUpdate);
            RunStarts();
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                CallIfRunning(b, GetMessages(b.GetType()).Update);
            }
            Coroutines.Resume(Coroutines.WaitKind.Frame);
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                CallIfRunning(b, GetMessages(b.GetType()).LateUpdate);
            }
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                // Only GridLayoutGroup components are laid out here, and every active one is laid
                // out on every frame, whereas Unity's layout system rebuilds any layout element
                // marked dirty, just before the canvas is drawn.
                if (b is GridLayoutGroup grid && grid.isActiveAndEnabled)
                {
                    grid.Layout();
                }
            }
            Coroutines.Resume(Coroutines.WaitKind.EndOfFrame);
            ProcessDestroys();
            Input.EndFrame();
        }

        private static void RunStarts()
        {
            // Components added by a Start get theirs in the same phase.
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Behaviour b in s_Behaviours.ToArray())
                {
                    if (b.m_Started || !b.m_Awoken || !b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    b.m_Started = true;
                    any = true;
                    MethodInfo start = GetMessages(b.GetType()).Start;
                    if (start != null && Call(start, b, null) is IEnumerator routine && b is MonoBehaviour mb)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        private static void CallIfRunning(Behaviour b, MethodInfo method)
        {
            if (method != null && b.m_Started && b.isActiveAndEnabled)
            {
                Call(method, b, null);
            }
        }

        // Invokes a game method; an exception is logged, as Unity does.
        internal static object Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static Messages GetMessages(Type type)
        {
            Messages m;
            if (!s_MessageCache.TryGetValue(type, out m))
            {
                m = new Messages
                {
                    Awake = FindMessage(type, "Awake"),
                    OnEnable = FindMessage(type, "OnEnable"),
                    Start = FindMessage(type, "Start"),
                    Update = FindMessage(type, "Update"),
                    LateUpdate = FindMessage(type, "LateUpdate"),
                    OnDisable = FindMessage(type, "OnDisable"),
                    OnDestroy = FindMessage(type, "OnDestroy"),
                };
                s_MessageCache[type] = m;
            }
            return m;
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void UpdateState(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (!go.m_InScene || b.m_Destroyed)
            {
                return;
            }
            Messages m = GetMessages(b.GetType());
            if (!b.m_Awoken && !b.m_Dying && go.activeInHierarchy)
            {
                b.m_Awoken = true;
                if (m.Awake != null)
                {
                    Call(m.Awake, b, null);
                }
            }
            bool on = b.m_Awoken && !b.m_Dying && b.enabled && go.activeInHierarchy;
            if (on && !b.m_IsOn)
            {
                b.m_IsOn = true;
                if (m.OnEnable != null)
                {
                    Call(m.OnEnable, b, null);
                }
            }
            else if (!on && b.m_IsOn)
            {
                b.m_IsOn = false;
                if (m.OnDisable != null)
                {
                    Call(m.OnDisable, b, null);
                }
            }
            if (b.m_Dying || !go.activeInHierarchy)
            {
                Coroutines.StopAll(b);
            }
        }

        // After an activation or parent change: every behaviour below go is brought up to date.
        internal static void RefreshTree(GameObject go)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectTree(go, objects);
            foreach (GameObject o in objects)
            {
                foreach (Component c in o.m_Components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        UpdateState(b);
                    }
                }
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            Register(c);
            if (c is Behaviour b)
            {
                UpdateState(b);
            }
        }

        internal static void Register(Component c)
        {
            if (c is Behaviour b)
            {
                s_Behaviours.Add(b);
            }
        }

        // go and everything below it, depth-first.
        internal static List<GameObject> Tree(GameObject go)
        {
            List<GameObject> result = new List<GameObject>();
            CollectTree(go, result);
            return result;
        }

        private static void CollectTree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectTree(child.m_GameObject, result);
            }
        }

        internal static void AddRoot(GameObject go)
        {
            s_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
        }

        // Every live scene object, depth-first from the roots.
        internal static List<GameObject> AllSceneObjects()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject root in s_Roots.ToArray())
            {
                CollectTree(root, result);
            }
            return result;
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                s_DelayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
            }
            else if (!s_PendingDestroy.Contains(obj))
            {
                s_PendingDestroy.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
            {
                if (s_DelayedDestroy[i].Value <= Time.s_Time)
                {
                    s_PendingDestroy.Add(s_DelayedDestroy[i].Key);
                    s_DelayedDestroy.RemoveAt(i);
                }
            }
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectTree(go, objects);
            List<Behaviour> behaviours = new List<Behaviour>();
            foreach (GameObject o in objects)
            {
                foreach (Component c in o.m_Components)
                {
                    if (c is Behaviour b)
                    {
                        b.m_Dying = true;
                        behaviours.Add(b);
                    }
                }
            }
            foreach (Behaviour b in behaviours)
            {
                UpdateState(b);
            }
            foreach (Behaviour b in behaviours)
            {
                MethodInfo onDestroy = GetMessages(b.GetType()).OnDestroy;
                if (b.m_Awoken && onDestroy != null && b.m_GameObject.m_InScene)
                {
                    Call(onDestroy, b, null);
                }
            }
            foreach (GameObject o in objects)
            {
                foreach (Component c in o.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is Behaviour b)
                    {
                        s_Behaviours.Remove(b);
                    }
                }
                o.m_Destroyed = true;
            }
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.m_Transform);
            }
            else
            {
                s_Roots.Remove(go);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                b.m_Dying = true;
                UpdateState(b);
                MethodInfo onDestroy = GetMessages(b.GetType()).OnDestroy;
                if (b.m_Awoken && onDestroy != null && b.m_GameObject.m_InScene)
                {
                    Call(onDestroy, b, null);
                }
                s_Behaviours.Remove(b);
            }
            c.m_Destroyed = true;
        }

        // UnitySendMessage: queued from any thread, delivered at the start of frame (current + framesLater).
        internal static void PostAndroidMessage(string objectName, string methodName, string argument, int framesLater)
        {
            lock (s_AndroidMessages)
            {
                s_AndroidMessages.Add(new AndroidMessage { ObjectName = objectName, MethodName = methodName, Argument = argument, Frame = Time.frameCount + framesLater });
            }
        }

        private static void DeliverAndroidMessages()
        {
            List<AndroidMessage> due = new List<AndroidMessage>();
            lock (s_AndroidMessages)
            {
                for (int i = 0; i < s_AndroidMessages.Count; i++)
                {
                    if (s_AndroidMessages[i].Frame <= Time.frameCount)
                    {
                        due.Add(s_AndroidMessages[i]);
                        s_AndroidMessages.RemoveAt(i);
                        i--;
                    }
                }
            }
            foreach (AndroidMessage message in due)
            {
                GameObject go = GameObject.Find(message.ObjectName);
                if (go == null)
                {
                    Debug.LogError("UnitySendMessage: object " + message.ObjectName + " not found!");
                    continue;
                }
                go.SendMessage(message.MethodName, message.Argument);
            }
        }
    }
}
