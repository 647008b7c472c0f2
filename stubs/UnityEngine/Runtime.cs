// Stand-in for Unity's runtime services: Time (the simulated clock), Application, PlayerPrefs
// (kept in a file under persistentDataPath), Resources (assets the host's part registered), Input
// (touches the host's part feeds in), the yield instructions and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		/// <summary>
		/// It is read-only here and follows the host's step, unlike Unity, where scripts may set
		/// fixedDeltaTime.
		/// </summary>
		public static float fixedDeltaTime { get { return EngineHost.DeltaTime; } }
	}

	public static class Application
	{
		/// <summary>No level loads here.</summary>
		public static bool isLoadingLevel { get { return false; } }

		/// <summary>The folder named by the GAME_DATA_PATH setting, else one under the user's local data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, string> _Values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (_Values == null)
				{
					_Values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int split = line.IndexOf('\t');
							if (split > 0)
							{
								_Values[Uri.UnescapeDataString(line.Substring(0, split))] = Uri.UnescapeDataString(line.Substring(split + 1));
							}
						}
					}
				}
				return _Values;
			}
		}

		private static string Get(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key) ?? defaultValue;
		}

		/// <summary>
		/// Every value is stored as text under one set of keys. So GetInt parses a number that
		/// SetString stored, and GetString returns what SetInt stored. Unity keeps the types apart
		/// and returns the default on a mismatch.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void DeleteAll()
		{
			_Values = new Dictionary<string, string>();
			File.Delete(FilePath);
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values)
			{
				lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
			}
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> _Assets = new Dictionary<string, Object>();

		/// <summary>The asset that the host's part registered under the path, else null.</summary>
		public static Object Load(string path)
		{
			Object asset;
			return _Assets.TryGetValue(path, out asset) ? asset : null;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Touch[] _Touches = new Touch[0];

		public static int touchCount { get { return _Touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return _Touches[index];
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _Seconds;

		public WaitForSeconds(float seconds)
		{
			_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool _Done;
	}

	/// <summary>A yield that the frame loop waits on until keepWaiting turns false.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type[] Types;

		public RequireComponent(Type requiredComponent) { Types = new[] { requiredComponent }; }
		/// <summary>
		/// Only one or two types are taken here; Unity also has a constructor for three.
		/// </summary>
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { Types = new[] { requiredComponent, requiredComponent2 }; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute
	{
	}

	/// <summary>There is no editor here; the attribute only marks code that would also run there.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class Tooltip : Attribute
	{
		/// <summary>
		/// The text is dropped; Unity's Tooltip keeps it in a public tooltip field.
		/// </summary>
		public Tooltip(string tooltip) { }
	}
}
