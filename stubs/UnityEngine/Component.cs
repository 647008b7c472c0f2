// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the script base classes, with
// coroutines and Invoke by method name run by EngineHost's frame loop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _GameObject;

		public GameObject gameObject { get { return _GameObject; } }
		public Transform transform { get { return _GameObject.transform; } }

		public override string name
		{
			get { return _GameObject.name; }
			set { _GameObject.name = value; }
		}

		public string tag
		{
			get { return _GameObject.tag; }
			set { _GameObject.tag = value; }
		}

		public T GetComponent<T>() { return _GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _GameObject.GetComponentsInChildren<T>(); }

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			_GameObject.BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			_GameObject.BroadcastMessage(methodName, parameter, options);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public class Behaviour : Component
	{
		[SerializeField]
		internal bool _Enabled = true;

		public bool enabled
		{
			get { return _Enabled; }
			set
			{
				if (_Enabled == value)
				{
					return;
				}
				_Enabled = value;
				EngineHost.Refresh(this as MonoBehaviour);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _Awoken;
		internal bool _Live;
		internal bool _Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			// If no method has that name, method is null and the Invoke call throws a
			// NullReferenceException. Unity instead logs that the coroutine couldn't be started
			// and goes on.
			MethodInfo method = EngineHost.FindMethod(GetType(), methodName);
			return EngineHost.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			EngineHost.StopCoroutines(this, methodName);
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.CancelInvoke(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
