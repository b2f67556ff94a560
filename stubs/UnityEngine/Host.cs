// Stand-in for Unity's player loop and asset store (not Unity API): the host (example/tests) drives
// frames, registers prefabs for Resources.Load, and clears the scene. Also Resources and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> PendingDestroys = new List<Object>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by the scripts' magic methods; like Unity, the frame goes on (they are also printed).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>One frame: Start (once), Update, coroutine steps, deferred destroys, input reset, time step.</summary>
        public static void Frame()
        {
            var behaviours = Objects.Where(o => !o.destroyed && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours)
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                    {
                        b.StartCoroutine(routine);
                    }
                }
            }
            foreach (var b in behaviours)
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Call(b, "Update");
                }
            }
            foreach (var co in Coroutines.ToList())
            {
                if (co.startFrame < Time.frameCount && co.owner.isActiveAndEnabled && !SafeMoveNext(co))
                {
                    Coroutines.Remove(co);
                }
            }
            while (PendingDestroys.Count > 0)
            {
                var batch = PendingDestroys.ToList();
                PendingDestroys.Clear();
                foreach (var o in batch)
                {
                    if (!o.destroyed)
                    {
                        DestroyNow(o);
                    }
                }
            }
            Input.EndFrame();
            Time.frameCount++;
        }

        public static void Frames(int n)
        {
            for (var i = 0; i < n; i++)
            {
                Frame();
            }
        }

        /// <summary>Drops every scene object (a new scene), calling OnDestroy; registered prefabs stay.</summary>
        public static void Clear()
        {
            foreach (var o in Objects.ToList())
            {
                if (!o.destroyed && o.transform.parent == null)
                {
                    DestroyNow(o);
                }
            }
            Objects.Clear();
            PendingDestroys.Clear();
            Coroutines.Clear();
        }

        /// <summary>Resources.Load(resourcesPath) returns the asset; a GameObject asset leaves the scene.</summary>
        public static void RegisterPrefab(string resourcesPath, Object asset)
        {
            if (asset is GameObject go)
            {
                foreach (var t in Tree(go.transform))
                {
                    t.gameObject.asset = true;
                    Objects.Remove(t.gameObject);
                }
            }
            Assets[resourcesPath] = asset;
        }

        internal static IEnumerable<Transform> Tree(Transform root)
        {
            yield return root;
            foreach (var c in root.children.ToList())
            {
                foreach (var t in Tree(c))
                {
                    yield return t;
                }
            }
        }

        internal static IEnumerable<Behaviour> BehavioursOf(GameObject go, bool activeAndEnabledOnly)
        {
            return Tree(go.transform).SelectMany(t => t.gameObject.components.OfType<Behaviour>())
                .Where(b => !activeAndEnabledOnly || b.isActiveAndEnabled).ToList();
        }

        internal static object Call(Behaviour b, string method, params object[] args)
        {
            var key = (b.GetType(), method);
            if (!Methods.TryGetValue(key, out var m))
            {
                for (var t = b.GetType(); t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                            BindingFlags.DeclaredOnly, null,
                        args.Select(a => a.GetType()).ToArray(), null);
                }
                Methods[key] = m;
            }
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        private static bool SafeMoveNext(Coroutine co)
        {
            try
            {
                return co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                return false;
            }
        }

        private static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var b in BehavioursOf(go, true))
                {
                    Call(b, "OnDisable");
                }
                foreach (var t in Tree(go.transform).Reverse())
                {
                    foreach (var c in t.gameObject.components)
                    {
                        if (c is Behaviour b)
                        {
                            Call(b, "OnDestroy");
                        }
                        c.destroyed = true;
                    }
                    t.gameObject.destroyed = true;
                    Objects.Remove(t.gameObject);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    if (b.isActiveAndEnabled)
                    {
                        Call(b, "OnDisable");
                    }
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
            Coroutines.RemoveAll(co => co.owner.destroyed);
        }

        /// <summary>
        /// Instantiate: copies the GameObject tree with its components; fields are copied by reflection,
        /// references into the copied tree point at the copies, other references are kept.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(go, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = go.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            return map[original];
        }

        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name);
            dst.SetActive(src.activeSelf);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in src.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        private static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                              BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.Name == nameof(MonoBehaviour.started) || f.Name == nameof(Transform.parentTransform))
                    {
                        continue;
                    }
                    // Each instance field declared below Component is copied, private ones
                    // included, except readonly fields and the two named above. Unity's
                    // Instantiate copies only serialized fields and leaves the others at their
                    // defaults.
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var c) ? c : o;
            }
            return value;
        }
    }

    public static class Resources
    {
        /// <summary>The asset the host registered under the path, or null.</summary>
        public static Object Load(string path)
        {
            // Only an exact match of the registered key is found. Unity instead resolves the path
            // against the project's Resources folders.
            return Host.Assets.TryGetValue(path, out var asset) ? asset : null;
        }
    }

    public static class Time
    {
        /// <summary>Fixed frame length of the stand-in's loop: 1/30 s.</summary>
        public static float deltaTime
        {
            // Unity's deltaTime is the measured length of the previous frame, so it varies. Here
            // every frame counts as 1/30 s, so 30 frames add up to one second.
            get { return 1f / 30; }
        }

        public static int frameCount { get; internal set; }
    }
}
