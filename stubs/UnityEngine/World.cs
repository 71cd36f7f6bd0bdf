// Stand-in for the Unity engine: the scene, the object life cycle, coroutines, copies of objects
// and the player loop that runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The one scene: every live game object, the running coroutines and the clock.</summary>
	static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> dying = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal static int frame;
		internal static double now;
		static double fixedBacklog;

		/// <summary>
		/// Calls a message method of any access declared on the component's class or a base class;
		/// an exception it throws is logged and ends only that call.
		/// </summary>
		static void Send(Component component, string message)
		{
			var key = (component.GetType(), message);
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				for (Type t = key.Item1; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = method;
			}
			if (method == null) return;
			try { method.Invoke(component, null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		static IEnumerable<GameObject> Subtree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToArray())
				foreach (GameObject go in Subtree(child.gameObject)) yield return go;
		}

		/// <summary>Awake once, then OnEnable, for a component on an object active in the hierarchy.</summary>
		internal static void Wake(Component component)
		{
			if (component.destroyed || !(component is Behaviour)) return;
			if (!component.awoken)
			{
				component.awoken = true;
				Send(component, "Awake");
			}
			if (!component.enabledCalled && ((Behaviour)component).enabled && component.gameObject.activeInHierarchy)
			{
				component.enabledCalled = true;
				Send(component, "OnEnable");
			}
		}

		static void Disable(Component component)
		{
			if (!component.enabledCalled) return;
			component.enabledCalled = false;
			foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, component))) co.done = true;
			Send(component, "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.activeInHierarchy == wasActive) return;
			foreach (GameObject member in Subtree(go))
			{
				if (member.activeInHierarchy != !wasActive) continue;
				foreach (Component c in member.components.ToArray())
				{
					if (wasActive) Disable(c); else Wake(c);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs a coroutine to its next yield; one that throws is logged and ends there.</summary>
		static void Advance(Coroutine co)
		{
			bool more = false;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); }
			if (!more)
			{
				co.done = true;
				return;
			}
			object current = co.routine.Current;
			co.frame = frame;
			co.awaited = current as Coroutine;
			var wait = current as WaitForSeconds;
			co.until = wait == null ? 0 : now + wait.seconds;
		}

		static bool Ready(Coroutine co)
		{
			if (co.owner.destroyed) co.done = true;
			if (co.done || co.frame == frame) return false;
			if (co.awaited != null) return co.awaited.done;
			return now + 1e-6 >= co.until;
		}

		internal static void Destroy(Object obj)
		{
			if (obj == null) return;
			obj.destroyed = true;
			if (obj is GameObject go)
				foreach (GameObject member in Subtree(go))
				{
					member.destroyed = true;
					foreach (Component c in member.components) c.destroyed = true;
				}
			dying.Add(obj);
		}

		/// <summary>Ends the frame: destroyed objects get OnDisable, then leave the scene.</summary>
		static void Bury()
		{
			while (dying.Count > 0)
			{
				Object[] batch = dying.ToArray();
				dying.Clear();
				foreach (Object obj in batch)
				{
					if (obj is Component component)
					{
						Disable(component);
						component.gameObject.components.Remove(component);
						continue;
					}
					var go = (GameObject)obj;
					foreach (GameObject member in Subtree(go))
					{
						foreach (Component c in member.components) Disable(c);
						objects.Remove(member);
					}
					if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			return objects.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.components.ToArray())
				.OfType<MonoBehaviour>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy);
		}

		internal static void Step()
		{
			frame++;
			now += Time.deltaTime;
			foreach (MonoBehaviour c in Running().Where(c => !c.started).ToArray())
			{
				c.started = true;
				Send(c, "Start");
			}
			for (fixedBacklog += Time.deltaTime; fixedBacklog >= 0.02 - 1e-9; fixedBacklog -= 0.02)
				foreach (MonoBehaviour c in Running().ToArray())
					if (!c.destroyed && c.gameObject.activeInHierarchy) Send(c, "FixedUpdate");
			foreach (MonoBehaviour c in Running().ToArray())
				if (!c.destroyed && c.gameObject.activeInHierarchy) Send(c, "Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (Ready(co)) Advance(co);
			Bury();
		}

		internal static void Clear()
		{
			foreach (GameObject go in objects) Destroy(go);
			objects.Clear();
			dying.Clear();
			coroutines.Clear();
			Application.quitting = false;
		}

		/// <summary>
		/// Copies a game object (or a component's object) with its children and components; fields
		/// that point into the copied hierarchy point at the copies. Returns the copy of the argument.
		/// </summary>
		internal static Object Copy(Object original, Vector3? position)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			foreach (var pair in map.Where(p => p.Key is Behaviour))
				for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			copy.SetActive(source.activeSelf);
			return map[original];
		}

		/// <summary>Copies the hierarchy inactive at its root, with no life cycle calls yet.</summary>
		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy.SetActive(parent != null && source.activeSelf);
			if (parent != null) copy.transform.SetParent(parent);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			foreach (Behaviour c in source.components.OfType<Behaviour>())
			{
				var clone = (Behaviour)copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				clone.enabled = c.enabled;
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object target;
			if (value is Object && map.TryGetValue((Object)value, out target)) return target;
			if (value is Delegate) return null;
			var array = value as Array;
			if (array != null)
			{
				array = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			var list = value as IList;
			if (list != null)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}

	/// <summary>The engine's own loop, driven by the start or a test: frames, injected input, quitting.</summary>
	public static class Player
	{
		/// <summary>Runs one frame: Start, FixedUpdate steps, Update, coroutines, then destruction.</summary>
		public static void Step() { World.Step(); }

		/// <summary>A mouse-down at a screen point (pixels), seen in the next frame.</summary>
		public static void Click(Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
			Input.mouseDownFrame = World.frame + 1;
		}

		public static void Key(KeyCode key)
		{
			Input.key = key;
			Input.keyDownFrame = World.frame + 1;
		}

		public static bool QuitRequested { get { return Application.quitting; } }

		/// <summary>Removes every object and coroutine, so a new scene starts afresh.</summary>
		public static void Clear() { World.Clear(); }

		/// <summary>Every live game object, in order of creation.</summary>
		public static GameObject[] Objects { get { return World.objects.Where(go => !go.destroyed).ToArray(); } }
	}

	public static class Time
	{
		public static float deltaTime { get { return 1f / 60f; } }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float time { get { return (float)World.now; } }
	}

	public static class Input
	{
		internal static int mouseDownFrame = -1, keyDownFrame = -1;
		internal static KeyCode key;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDownFrame == World.frame; }
		public static bool GetKeyDown(KeyCode code) { return code == key && keyDownFrame == World.frame; }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public enum SystemLanguage { English }

	public static class Application
	{
		internal static bool quitting;
		public static void Quit() { quitting = true; }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
	}

	/// <summary>The engine's log, Player.log in the working folder; not the screen.</summary>
	public static class Debug
	{
		static System.IO.StreamWriter log;
		public static bool isDebugBuild { get { return true; } }

		static void Write(string level, object message)
		{
			if (log == null) log = new System.IO.StreamWriter("Player.log", true) { AutoFlush = true };
			log.WriteLine(level + message);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
	}
}
