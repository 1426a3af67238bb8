// Stand-in for the Unity 4 player loop: lifecycle calls (Awake, OnEnable, Start, Update,
// FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnLevelWasLoaded), coroutines, SendMessage,
// Instantiate, deferred Destroy, scene loading through builders the host registers, and
// Resources.Load. The host calls Engine.Step to run a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal IEnumerator Routine;
		internal MonoBehaviour Owner;
		internal float ResumeAt;
		internal int StartedFrame;
		internal Coroutine WaitFor;
		internal bool Done;
	}

	public sealed class WaitForSeconds
	{
		internal float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string sceneToLoad;
		static float fixedTime;

		/// <summary>While true, added components wait for EndBuild before Awake and OnEnable, as in a loading scene.</summary>
		public static bool Building { get; private set; }

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed).ToList(); }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterResource(string path, Object asset)
		{
			if (asset is GameObject) MakePrefab((GameObject)asset);
			Resources[path] = asset;
		}

		/// <summary>Takes an object out of the scene: it gets no lifecycle calls until instantiated.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.prefab = true;
			objects.Remove(go);
			foreach (Component c in go.components) if (c is MonoBehaviour) Behaviours.Remove((MonoBehaviour)c);
			foreach (Transform child in go.transform) MakePrefab(child.gameObject);
			return go;
		}

		public static void BeginBuild() { Building = true; }
		public static void EndBuild()
		{
			Building = false;
			foreach (GameObject go in objects.ToList()) if (go.transform.parent == null && go.activeInHierarchy) Awaken(go);
		}

		/// <summary>Builds a registered scene and makes it the loaded level, now.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToList())
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			BeginBuild();
			build();
			Application.loadedLevelName = name;
			EndBuild();
			// OnLevelWasLoaded always gets 0 in this stub, while Unity passes the build index of
			// the level just loaded.
			foreach (MonoBehaviour b in Behaviours.ToList())
				if (!b.destroyed && b.awoken && b.owner.activeInHierarchy) Call(b, "OnLevelWasLoaded", 0);
		}

		internal static void RequestLoad(string name) { sceneToLoad = name; }

		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Step(float dt)
		{
			Time.deltaTime = dt;
			// This stub sets it to the raw frame time, while Unity's smoothDeltaTime is a smoothed
			// average over recent frames.
			Time.smoothDeltaTime = dt;
			Time.time += dt;
			// Advances by the simulated dt here, while Unity's realtimeSinceStartup follows the
			// real clock whatever the frame timing.
			Time.realtimeSinceStartup += dt;
			Time.frameCount++;
			FlushDestroy();
			foreach (MonoBehaviour b in Behaviours.ToList())
			{
				if (b.started || b.destroyed || !b.awoken || !b.enabled || !b.owner.activeInHierarchy) continue;
				b.started = true;
				IEnumerator routine = Call(b, "Start") as IEnumerator;
				if (routine != null) StartCoroutine(b, routine);
			}
			fixedTime += dt;
			// Runs as many fixed steps as the accumulated time covers, with no cap like Unity's
			// Time.maximumDeltaTime. A long dt of 1 s with a fixed step of 0.02 s gives 50
			// FixedUpdate calls in one Step.
			while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				RunAll("FixedUpdate");
				Time.deltaTime = dt;
			}
			RunAll("Update");
			RunCoroutines();
			RunAll("LateUpdate");
			Input.EndFrame();
			FlushDestroy();
			if (sceneToLoad != null)
			{
				string name = sceneToLoad;
				sceneToLoad = null;
				LoadScene(name);
			}
		}

		static void RunAll(string method)
		{
			foreach (MonoBehaviour b in Behaviours.ToList())
				if (b.started && !b.destroyed && b.enabled && b.owner.activeInHierarchy) Call(b, method);
		}

		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message method if the script has it; an exception is logged and the frame goes on, as in Unity.</summary>
		internal static object Call(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo m = Method(target.GetType(), name);
			return m == null ? null : Invoke(target, m, arg);
		}

		static object Invoke(MonoBehaviour target, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType.IsByRef ? ps[0].ParameterType.GetElementType() : ps[0].ParameterType;
				if (arg == null) args[0] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else args[0] = pt.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture);
			}
			try { return m.Invoke(m.IsStatic ? null : target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, bool requireReceiver = true)
		{
			bool received = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (b.destroyed) continue;
				MethodInfo m = Method(b.GetType(), name);
				if (m == null) continue;
				received = true;
				if (go.activeInHierarchy) Invoke(b, m, hasArg ? arg : null);
			}
			if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void AwakeOne(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.destroyed && b.owner.activeInHierarchy) Call(b, "OnEnable");
		}

		/// <summary>Awake and OnEnable for every script in the hierarchy that is active now; with
		/// reenable (an activated object), OnEnable again for scripts already awake.</summary>
		internal static void Awaken(GameObject go, bool reenable = false)
		{
			if (go.prefab || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (!b.awoken) AwakeOne(b);
				else if (reenable && b.enabled) Call(b, "OnEnable");
			}
			foreach (Transform child in go.transform) Awaken(child.gameObject, reenable);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { Routine = routine, Owner = owner };
			if (Advance(c)) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines) if (c.Owner == owner && c.Routine == routine) c.Done = true;
		}

		static bool Advance(Coroutine c)
		{
			bool more;
			try { more = c.Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { c.Done = true; return false; }
			object current = c.Routine.Current;
			c.StartedFrame = Time.frameCount;
			c.WaitFor = current as Coroutine;
			// Any other yielded value is treated like null and resumes on the next frame's pass.
			// In Unity the kind of yield instruction decides when the coroutine resumes.
			c.ResumeAt = current is WaitForSeconds ? Time.time + ((WaitForSeconds)current).Seconds : -1f;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.Done) continue;
				if (c.Owner.destroyed || !c.Owner.owner.activeInHierarchy) { c.Done = true; continue; }
				if (c.WaitFor != null ? !c.WaitFor.Done : (c.ResumeAt < 0 ? c.StartedFrame >= Time.frameCount : Time.time < c.ResumeAt - 1e-5f)) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.Done);
		}

		internal static void Destroy(Object o)
		{
			if (o != null && !toDestroy.Contains(o)) toDestroy.Add(o);
		}

		static void FlushDestroy()
		{
			while (toDestroy.Count > 0)
			{
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				if (o.destroyed) continue;
				if (o is GameObject) DestroyNow((GameObject)o);
				else if (o is Component) DestroyComponent((Component)o);
				else o.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken)
			{
				if (b.enabled && b.owner.activeInHierarchy) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			c.destroyed = true;
			c.owner.components.Remove(c);
			if (b != null) Behaviours.Remove(b);
		}

		static void DestroyNow(GameObject go)
		{
			foreach (Transform child in go.transform) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToList()) if (!(c is Transform)) DestroyComponent(c);
			go.transform.SetParentKeepLocal(null);
			go.transform.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			if (!Building) Awaken(clone);
			return original is GameObject ? (Object)clone : map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.isStatic = source.isStatic;
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform) CloneTree(child.gameObject, map).transform.SetParentKeepLocal(copy.transform);
			return copy;
		}

		/// <summary>Copies what Unity serialises (public and [SerializeField] fields; every field of engine and library types), remapping references inside the copied hierarchy.</summary>
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool library = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!library && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out mapped) ? mapped : o;
			AnimationCurve curve = value as AnimationCurve;
			if (curve != null) return new AnimationCurve(curve.keys);
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			// Other reference values, such as List<T> fields or instances of serialisable classes,
			// stay shared between original and clone in this stub. Unity's Instantiate gives the
			// clone its own copies of serialised lists and class instances.
			return value;
		}

		internal static Object[] FindObjects(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in LiveObjects())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				found.AddRange(go.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed));
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		/// <summary>A component type by class name, engine types first ("AudioSource", "VehicleEngine").</summary>
		public static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType("UnityEngine." + name) ?? a.GetType(name);
				if (t != null) return t;
			}
			throw new ArgumentException("No component type " + name);
		}
	}
}
