// Stand-in for the Unity engine: camera, box colliders and raycasts, audio, meshes, renderers,
// text assets from the Resources folder, and PlayerPrefs kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>An orthographic camera looking along +z at a 720 x 1280 screen.</summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>
		/// Takes the first enabled camera on an active object. Unity's Camera.main instead returns
		/// the first enabled camera tagged MainCamera, a tag this stub never checks.
		/// </summary>
		public static Camera main
		{
			get { return Player.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (p.x - Screen.width / 2f) * UnitsPerPixel, eye.y + (p.y - Screen.height / 2f) * UnitsPerPixel, eye.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 eye = transform.position;
			return new Vector3((p.x - eye.x) / UnitsPerPixel + Screen.width / 2f, (p.y - eye.y) / UnitsPerPixel + Screen.height / 2f, p.z - eye.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public class Collider : Behaviour { }

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled box on an active object that holds the ray's x and y.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			// Only box colliders count and the ray's direction is ignored, whereas Unity's
			// Physics.Raycast tests every collider along the ray's direction.
			hit = new RaycastHit();
			float nearest = float.PositiveInfinity;
			foreach (GameObject go in Player.Objects.Where(o => o.activeInHierarchy))
				foreach (BoxCollider box in go.GetComponents<BoxCollider>().Where(b => b.enabled))
				{
					Vector3 scale = box.transform.lossyScale;
					Vector3 center = box.transform.position + new Vector3(box.center.x * scale.x, box.center.y * scale.y, box.center.z * scale.z);
					bool inside = Math.Abs(ray.origin.x - center.x) <= Math.Abs(box.size.x * scale.x) / 2 && Math.Abs(ray.origin.y - center.y) <= Math.Abs(box.size.y * scale.y) / 2;
					if (inside && box.size.x * scale.x != 0 && box.size.y * scale.y != 0 && center.z < nearest)
					{
						nearest = center.z;
						hit.collider = box;
						hit.point = new Vector3(ray.origin.x, ray.origin.y, center.z);
					}
				}
			return hit.collider != null;
		}
	}

	public sealed class AudioClip : Object
	{
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; private set; }
	}

	/// <summary>Plays to the console: Play prints a line naming the clip, its volume and mute.</summary>
	public sealed class AudioSource : Behaviour
	{
		double startedAt = double.NegativeInfinity;
		public AudioClip clip;
		public float volume = 1;
		public bool mute;
		public bool loop;

		public void Play()
		{
			startedAt = Time.time;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound: {0} (volume {1}, mute {2})", clip.name, volume, mute));
		}

		public bool isPlaying { get { return !double.IsNegativeInfinity(startedAt) && (loop || Time.time - startedAt < clip.length); } }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
	}

	public sealed class SpriteRenderer : Behaviour
	{
		public Color color = Color.white;
	}

	public sealed class TextMesh : Behaviour
	{
		public Color color = Color.white;
	}

	public sealed class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public static class Resources
	{
		/// <summary>A text asset from the Resources folder beside the program, or null.</summary>
		public static Object Load(string path, Type type)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			// Any type but TextAsset gives null here, while Unity loads any asset type kept under
			// a Resources folder in the build.
			if (file == null || type != typeof(TextAsset)) return null;
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}

		/// <summary>Live objects of the type, inactive ones included.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Player.Objects.SelectMany(go => go.GetComponents<Component>()).Where(type.IsInstanceOfType).ToArray();
		}
	}

	/// <summary>Settings kept in PlayerPrefs.txt in the working folder between runs.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return HasKey(key) ? int.Parse(values[key], CultureInfo.InvariantCulture) : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float defaultValue) { return HasKey(key) ? float.Parse(values[key], CultureInfo.InvariantCulture) : defaultValue; }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static void DeleteAll()
		{
			values = new Dictionary<string, string>();
			File.Delete(file);
		}
	}
}
