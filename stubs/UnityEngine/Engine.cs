// Stand-in for what the Unity player does around the scripts: the scene's objects, the lifecycle
// messages (Awake, OnEnable, Start, Update, ...), destroying, cloning, coroutines and scene loads.
// Driven by the Host class; not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> pendingAwake = new List<Component>();
        private static readonly List<GameObject> pendingObjects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static int building;
        internal static string sceneToLoad;
        internal static string currentScene = "";

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Concat(pendingObjects).Where(g => !g.destroyed && !g.isPrefab);
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.Concat(pendingObjects).ToList()) MarkDestroyed(go);
            objects.Clear(); pendingAwake.Clear(); pendingObjects.Clear(); pendingDestroy.Clear(); coroutines.Clear();
            scenes.Clear(); sceneOrder.Clear();
            building = 0; sceneToLoad = null; currentScene = "";
        }

        // ---- creation and the Awake/OnEnable lifecycle ----

        internal static void Created(GameObject go)
        {
            if (building > 0) pendingObjects.Add(go);
            else { go.live = true; objects.Add(go); }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.gameObject.live) { pendingAwake.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void BeginBuild() { building++; }

        internal static void EndBuild()
        {
            if (--building > 0) return;
            var newObjects = pendingObjects.ToList();
            var toWake = pendingAwake.ToList();
            pendingObjects.Clear(); pendingAwake.Clear();
            foreach (GameObject go in newObjects)
            {
                if (go.isPrefab || go.destroyed) continue;
                go.live = true;
                objects.Add(go);
            }
            foreach (Component c in toWake)
                if (c.gameObject.live && !c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
        }

        private static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour mb) Call(mb, "Awake");
            }
            if (c is Behaviour b && b.enabledFlag && !b.liveEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.liveEnabled = true;
                if (b is MonoBehaviour mb) Call(mb, "OnEnable");
            }
        }

        private static void Sleep(Component c)
        {
            if (c is Behaviour b && b.liveEnabled)
            {
                b.liveEnabled = false;
                if (b is MonoBehaviour mb) Call(mb, "OnDisable");
            }
        }

        private static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfFlag == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfFlag = value;
            if (!go.live || go.destroyed || was == go.activeInHierarchy) return;
            foreach (GameObject g in Hierarchy(go))
            {
                if (value && !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToList())
                    if (value) Wake(c); else Sleep(c);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.live || !b.awoken || b.destroyed) return;
            if (b.enabledFlag) Wake(b); else Sleep(b);
        }

        // ---- destroying ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + delay));
        }

        internal static void DestroyDue(bool all)
        {
            var due = pendingDestroy.Where(p => all || p.Value <= Time.timeAsDouble + 1e-9).ToList();
            foreach (var p in due) pendingDestroy.Remove(p);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = Hierarchy(go).ToList();
                foreach (GameObject g in all) foreach (Component c in g.components.ToList()) Sleep(c);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToList())
                        if (c.awoken && c is MonoBehaviour mb) Call(mb, "OnDestroy");
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in all) MarkDestroyed(g);
            }
            else if (obj is Component c)
            {
                if (c is Transform) throw new InvalidOperationException("Can't destroy Transform component");
                Sleep(c);
                if (c.awoken && c is MonoBehaviour mb) Call(mb, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
            pendingObjects.Remove(go);
        }

        // ---- cloning ----

        internal static Object Instantiate(Object original, Action<GameObject> place)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            BeginBuild();
            GameObject clone;
            try
            {
                clone = CloneHierarchy(source, null, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                place?.Invoke(clone);
            }
            finally { EndBuild(); }
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) { go.transform.SetParentRaw(parent); }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                pendingAwakeAdd(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) CloneHierarchy(child.gameObject, go.transform, map);
            return go;
        }

        private static void pendingAwakeAdd(Component c) { pendingAwake.Add(c); }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engineType || (f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0) || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour fb) ((Behaviour)to).enabledFlag = fb.enabledFlag;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // ---- messages ----

        private static MethodInfo[] Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var here = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToArray();
                if (here.Length > 0) { found = here; break; }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour target, string name) { return Find(target.GetType(), name).Length > 0; }

        /// <summary>Calls a message by name; returns whether the component has it.</summary>
        internal static bool Call(MonoBehaviour target, string name, object value = null, bool withValue = false, object value2 = null)
        {
            MethodInfo[] found = Find(target.GetType(), name);
            if (found.Length == 0) return false;
            MethodInfo m = found.FirstOrDefault(x => x.GetParameters().Length == (value2 != null ? 2 : withValue && value != null ? 1 : 0))
                ?? found.FirstOrDefault(x => x.GetParameters().Length == 0) ?? found[0];
            int count = m.GetParameters().Length;
            object[] args = count == 0 ? null : count == 1 ? new[] { value } : new[] { value, value2 };
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine) StartCoroutine(target, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": " + e.Message); }
            return true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine, frameStarted = Time.frameCount };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { coroutines.Remove(co); return; }
            co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.timeAsDouble + w.seconds : 0;
            co.frameStarted = Time.frameCount;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.frameStarted == Time.frameCount || co.resumeAt > Time.timeAsDouble + 1e-9) continue;
                Step(co);
            }
        }

        // ---- one frame ----

        private static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToList())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.liveEnabled) list.Add(mb);
            return list;
        }

        private static void Each(string message, bool needStarted = true)
        {
            foreach (MonoBehaviour mb in Running())
                if (mb.liveEnabled && !mb.destroyed && (mb.started || !needStarted)) Call(mb, message);
        }

        internal static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            Host.BeginFrame();
            foreach (MonoBehaviour mb in Running())
                if (mb.liveEnabled && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            Time.fixedAccumulator += Time.deltaTime;
            while (Time.timeScale > 0 && Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Each("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Each("Update");
            RunCoroutines();
            // As in Unity, what Update destroyed is gone before anything is drawn.
            DestroyDue(false);
            GUI.BeginFrame();
            foreach (MonoBehaviour mb in Running())
                if (mb.started && mb.liveEnabled && !mb.destroyed && Has(mb, "OnGUI")) { GUI.BeginCall(); Call(mb, "OnGUI"); }
            foreach (MonoBehaviour mb in Running())
            {
                Camera cam = mb.GetComponent<Camera>();
                if (mb.started && cam != null && cam.enabled && Has(mb, "OnRenderImage"))
                    Call(mb, "OnRenderImage", new RenderTexture(Screen.width, Screen.height, 24), true, new RenderTexture(Screen.width, Screen.height, 24));
            }
            EndFrame();
            Input.EndFrame();
        }

        internal static void EndFrame()
        {
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadNow(name);
            }
            DestroyDue(false);
        }

        // ---- scenes ----

        internal static void RequestLoad(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            sceneToLoad = name;
        }

        internal static void LoadNow(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene registered as '" + name + "'");
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(go);
            pendingDestroy.RemoveAll(p => p.Key.destroyed);
            currentScene = name;
            Host.SceneLoaded(name);
            BeginBuild();
            try { scenes[name](); }
            finally { EndBuild(); }
            DestroyDue(false);
        }
    }
}
