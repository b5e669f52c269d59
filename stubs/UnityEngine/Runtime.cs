// Stand-in for Unity's engine API: Random, Debug, Application, SystemInfo, Camera, Shader, Resources, PlayerPrefs, WWW and AudioSource.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) => random = new System.Random(seed);

		// max excluded (min when they are equal)
		public static int Range(int min, int max) => min < max ? random.Next(min, max) : min > max ? random.Next(max + 1, min + 1) : min;

		// max included
		public static float Range(float min, float max) => min + (max - min) * (random.Next(1 << 24) / (float)((1 << 24) - 1));
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5, WindowsEditor = 7, LinuxPlayer = 13
	}

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer, whatever the host, unlike Unity, which reports the platform it runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		/// <summary>
		/// Settable here, unlike Unity's read-only property.
		/// </summary>
		public static string persistentDataPath { get; set; } =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "spacezoo-game");

		/// <summary>
		/// Only prints the address, where Unity opens it in a browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "none";
		/// <summary>
		/// The graphics values here are fixed, where Unity reports the real device.
		/// </summary>
		public static string graphicsDeviceName => "none";
		public static string graphicsDeviceVendor => "none";
		public static string graphicsDeviceVersion => "none";
		public static int graphicsMemorySize => 0;
		public static int graphicsShaderLevel => 0;
		public static string npotSupport => "none";
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static int processorCount => Environment.ProcessorCount;
		public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	// An orthographic camera looking along +z at the 1280x720 screen.
	public class Camera : Behaviour
	{
		public float depth;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		public int cullingMask = -1;
		public float orthographicSize = 180f;

		/// <summary>
		/// Assumes a 1280x720 screen and ignores the camera's rotation, unlike Unity, which uses
		/// the real screen and the whole camera transform.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x - 640f) / 360f * orthographicSize, p.y + (position.y - 360f) / 360f * orthographicSize, p.z + position.z);
		}

		// The first camera of an active object tagged "MainCamera", else the first camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject g in GameObject.all)
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && g.activeInHierarchy && g.CompareTag("MainCamera"))
						return c;
					// Unity returns null when no enabled camera is tagged MainCamera; this stub
					// falls back to the first camera found.
					first = first ?? c;
				}
				return first;
			}
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader, where Unity returns null for an unknown name.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }

		public override string ToString() => text;
	}

	public static class Resources
	{
		// Reads <app folder>/Resources/<path>.<any extension>.
		public static Object Load(string path, Type systemTypeInstance)
		{
			// The type argument is ignored: any match comes back as a TextAsset.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (!Directory.Exists(Path.GetDirectoryName(file)))
				return null;
			foreach (string f in Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file))
					return new TextAsset { name = Path.GetFileName(file), text = File.ReadAllText(f) };
			return null;
		}

		public static void UnloadAsset(Object assetToUnload) { }
	}

	// All keys in one file, persistentDataPath/playerprefs.txt: a line per key, "i key 5", "f key 0.5" or "s key <base64>".
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null && loadedFrom == FilePath)
					return prefs;
				prefs = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int last = line.LastIndexOf(' ');
						if (last < 2)
							continue;
						string key = line.Substring(2, last - 2), value = line.Substring(last + 1);
						prefs[key] = line[0] == 'i' ? int.Parse(value, CultureInfo.InvariantCulture)
							: line[0] == 'f' ? float.Parse(value, CultureInfo.InvariantCulture)
							: (object)Encoding.UTF8.GetString(Convert.FromBase64String(value));
					}
				return prefs;
			}
		}

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetFloat(string key, float value) => Prefs[key] = value;
		public static void SetString(string key, string value) => Prefs[key] = value;

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in Prefs)
				lines.Add(p.Value is int i ? "i " + p.Key + " " + i.ToString(CultureInfo.InvariantCulture)
					: p.Value is float f ? "f " + p.Key + " " + f.ToString("R", CultureInfo.InvariantCulture)
					: "s " + p.Key + " " + Convert.ToBase64String(Encoding.UTF8.GetBytes((string)p.Value)));
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}
	}

	// Fetches the URL at once in the background; a coroutine that yields it resumes when the reply is in.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task fetch;

		public string text { get; private set; } = "";
		public string error { get; private set; }
		public bool isDone => fetch.IsCompleted;

		public WWW(string url) => fetch = Fetch(url);

		async Task Fetch(string url)
		{
			try
			{
				HttpResponseMessage reply = await client.GetAsync(url);
				text = await reply.Content.ReadAsStringAsync();
				if (!reply.IsSuccessStatusCode)
					error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
	}
}
