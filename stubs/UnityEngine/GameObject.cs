// Stand-in for Unity's GameObject: a named, tagged, activatable holder of components, always with
// a Transform, found by name or tag among the scene's active objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _Components = new List<Component>();
		internal bool _IsAsset;
		internal bool _ActiveSelf = true;
		private Transform _Transform;

		public string tag = "Untagged";

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			_IsAsset = isAsset;
			_Transform = new Transform();
			_Transform._GameObject = this;
			_Components.Add(_Transform);
			if (!isAsset)
			{
				EngineHost.AddToScene(this);
			}
		}

		public Transform transform { get { return _Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = _Transform.parent;
				return _ActiveSelf && !_IsAsset && !_Destroyed && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (_ActiveSelf == value)
			{
				return;
			}
			_ActiveSelf = value;
			EngineHost.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				foreach (Type required in require.Types)
				{
					if (required != null && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component._GameObject = this;
			if (component is RectTransform rect && !(_Transform is RectTransform))
			{
				// A UI object's RectTransform takes the place of its plain Transform.
				_Transform.ReplaceWith(rect);
				_Components[_Components.IndexOf(_Transform)] = rect;
				_Transform = rect;
				return rect;
			}
			_Components.Add(component);
			EngineHost.ComponentAdded(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in _Components)
			{
				if (!component._Destroyed && type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in _Components)
			{
				if (!component._Destroyed && component is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component component in _Components)
			{
				if (!component._Destroyed && component is T found)
				{
					result.Add(found);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>This object first, then its active children depth first.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> result = new List<T>();
			CollectInChildren(result, true);
			return result.ToArray();
		}

		private void CollectInChildren<T>(List<T> result, bool self)
		{
			if (!self && !_ActiveSelf)
			{
				return;
			}
			result.AddRange(GetComponents<T>());
			foreach (Transform child in _Transform.LiveChildren())
			{
				child.gameObject.CollectInChildren(result, false);
			}
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		/// <summary>Calls the method of that name, private too, on every component of this object and its children.</summary>
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component component in GetComponentsInChildren<Component>())
			{
				received |= EngineHost.CallMessage(component, methodName, parameter);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public static GameObject Find(string name)
		{
			foreach (GameObject obj in EngineHost.ActiveObjects())
			{
				// Only the whole name is compared, so a name with '/' is just matched as text;
				// Unity reads a name containing '/' as a path down the hierarchy.
				if (obj.name == name)
				{
					return obj;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array here, and null from FindGameObjectWithTag,
			// unlike Unity, which throws for a tag that is not defined.
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject obj in EngineHost.ActiveObjects())
			{
				if (obj.tag == tag)
				{
					result.Add(obj);
				}
			}
			return result.ToArray();
		}
	}
}
