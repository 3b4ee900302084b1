// Stand-in for the Unity engine (not Unity itself): the player loop that the host drives, one fixed frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float waitUntil;
        internal int resumeFrame;
        internal Coroutine waitFor;
        internal bool done;
        internal Coroutine(MonoBehaviour owner) { this.owner = owner; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The scene, the frame loop, coroutines, invokes and deferred destruction.</summary>
    internal static class Engine
    {
        /// <summary>
        /// Each frame advances Time.time by a fixed 0.02 s, unlike Unity, where frame time follows
        /// the real frame rate.
        /// </summary>
        internal const float FrameTime = 0.02f;
        internal static List<GameObject> Objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Invoke> invokes = new List<Invoke>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static bool buildingPrefab;
        internal static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, Func<GameObject>> PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static string PendingScene;
        static int frameCount;
        internal static bool QuitRequested;
        /// <summary>What the player would hear and what it would open, kept until the host's next show.</summary>
        internal static List<string> Log = new List<string>();

        sealed class Invoke { public MonoBehaviour owner; public MethodInfo method; public float next, rate; }

        internal static void Reset()
        {
            Objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            invokes = new List<Invoke>();
            destroyQueue = new List<KeyValuePair<Object, float>>();
            Scenes = new Dictionary<string, Action>();
            PrefabBuilders = new Dictionary<string, Func<GameObject>>();
            PendingScene = null;
            QuitRequested = false;
            Log = new List<string>();
            Time.time = 0;
            Input.Reset();
            Screen.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
        }

        internal static void Register(GameObject go)
        {
            if (buildingPrefab) go.isPrefab = true;
            else Objects.Add(go);
        }

        internal static GameObject BuildPrefab(Func<GameObject> build)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            try { return build(); }
            finally { buildingPrefab = was; }
        }

        internal static void AddBehaviour(MonoBehaviour mb)
        {
            if (mb.owner.isPrefab) return;
            behaviours.Add(mb);
            if (mb.owner.activeInHierarchy) Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void Activated(GameObject go)
        {
            if (go.isPrefab || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken) Awake(mb);
            foreach (var child in go.transform.children.ToArray()) Activated(child.owner);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name, Type[] args)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null) break;
            }
            methods[(type, name)] = m;
            return m;
        }

        static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, Type.EmptyTypes);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && !mb.owner.destroyed && mb.owner.activeInHierarchy; }

        /// <summary>Sends a message such as OnApplicationFocus to every live component that declares it.</summary>
        internal static void SendMessage(string name, object arg)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (!Live(mb)) continue;
                MethodInfo m = Find(mb.GetType(), name, new[] { arg.GetType() });
                if (m == null) continue;
                try { m.Invoke(mb, new[] { arg }); }
                catch (TargetInvocationException e) { Report(e.InnerException); }
            }
        }

        /// <summary>One frame: Start, the UI's pointer events, Update, invokes, coroutines, then the end of frame.</summary>
        internal static void Frame(Action uiEvents = null)
        {
            Time.time += FrameTime;
            frameCount++;
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started || !mb.awoken || !Live(mb)) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
            if (uiEvents != null)
            {
                try { uiEvents(); }
                catch (Exception e) { Report(e); }
            }
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Call(mb, "Update");
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.time < inv.next - 0.0001f) continue;
                inv.next += inv.rate;
                if (!Live(inv.owner)) continue;
                try { inv.method.Invoke(inv.owner, null); }
                catch (TargetInvocationException e) { Report(e.InnerException); }
            }
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!Live(co.owner)) { co.done = true; continue; }
                if (co.resumeFrame > frameCount || (co.waitFor != null && !co.waitFor.done)) continue;
                if (Time.time < co.waitUntil - 0.0001f) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            var due = destroyQueue.Where(d => d.Value <= Time.time + 0.0001f).ToList();
            destroyQueue.RemoveAll(d => d.Value <= Time.time + 0.0001f);
            foreach (var d in due) DestroyNow(d.Key);
            if (due.Count > 0)
            {
                Objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed || b.owner.destroyed);
                invokes.RemoveAll(i => i.owner.destroyed || i.owner.owner.destroyed);
            }
            Input.EndFrame();
            if (PendingScene != null)
            {
                string scene = PendingScene;
                PendingScene = null;
                // Every root object is destroyed on a scene load; Unity spares objects marked to
                // survive loads, and this stub has no such exception.
                foreach (var go in Objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
                Objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.owner.destroyed);
                invokes.Clear();
                coroutines.Clear();
                Scenes[scene]();
            }
        }

        internal static void ScheduleDestroy(Object obj, float when) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, when)); }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else
            {
                obj.destroyed = true;
                if (obj is Component c) c.owner.components.Remove(c);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.owner);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner);
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs a coroutine until it yields something to wait for, or ends.</summary>
        static void Step(Coroutine co)
        {
            co.waitFor = null;
            co.resumeFrame = frameCount + 1;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                else if (current is Coroutine other) co.waitFor = other;
                return;
            }
            co.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            MethodInfo m = Find(owner.GetType(), name, Type.EmptyTypes);
            invokes.Add(new Invoke { owner = owner, method = m, next = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner) { invokes.RemoveAll(i => i.owner == (object)owner); }

        /// <summary>Instantiate: copies the object, its children and their serialized fields, pointing
        /// references inside the copy at the copy's own parts.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            foreach (var pair in map)
                if (pair.Key is Component source) CopyFields(source, (Component)pair.Value, map);
            foreach (var pair in map)
                if (pair.Value is GameObject go && go.transform.parent == null) go.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component c && c is MonoBehaviour mb) AddBehaviour(mb);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.layer = source.layer;
            go.tag = source.tag;
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            // Only local position and scale are copied; Unity's Instantiate also copies rotation.
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            if (parent != null) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in source.transform.children) CopyTree(child.owner, go.transform, map);
            return go;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = f.GetValue(source);
                    // Arrays, lists and plain class values are handed to the copy by reference,
                    // and references inside them are not remapped, whereas Unity's Instantiate
                    // copies them. Every UnityEvent is replaced by a new, empty one, so listeners
                    // set up in the editor are lost, which Unity keeps.
                    if (value is Object o && o != null && map.TryGetValue(o, out var mapped)) value = mapped;
                    else if (value is Events.UnityEventBase) value = Activator.CreateInstance(f.FieldType);
                    f.SetValue(target, value);
                }
            }
        }
    }
}
