// Stand-in for Unity's UnityEngine.Object: names, Instantiate, Destroy, the Find functions, and
// the engine's "fake null" (a destroyed object compares equal to null and converts to false).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool _Destroyed;
		private string _Name = string.Empty;

		public virtual string name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		public static Object Instantiate(Object original)
		{
			return EngineHost.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineHost.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj != null)
			{
				EngineHost.ScheduleDestroy(obj, Time.time + t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null)
			{
				EngineHost.DestroyNow(obj);
			}
		}

		/// <summary>There is one scene and no level loading here, so every object already stays.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T found in EngineHost.FindAll<T>())
			{
				return found;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return new List<T>(EngineHost.FindAll<T>()).ToArray();
		}

		private static bool IsNull(Object obj)
		{
			return ReferenceEquals(obj, null) || obj._Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return !IsNull(obj);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}
	}
}
