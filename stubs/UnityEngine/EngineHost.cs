// Stand-in for the Unity player itself: the scene's objects, Instantiate's copy of a hierarchy,
// the message calls, and the frame loop that the host's part (tests, the example) steps with a
// fixed time step: Awake/OnEnable, Start, triggers, Update, Invoke, coroutines, LateUpdate,
// end of frame, delayed Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>The fixed time step of one frame, in simulated seconds.</summary>
		public static float DeltaTime = 0.02f;

		/// <summary>Exceptions that the game's messages threw; the loop logs them and goes on, as the engine does.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		private static readonly List<GameObject> _Scene = new List<GameObject>();
		private static readonly List<MonoBehaviour> _PendingStart = new List<MonoBehaviour>();
		private static readonly List<CoroutineState> _Coroutines = new List<CoroutineState>();
		private static readonly List<InvokeEntry> _Invokes = new List<InvokeEntry>();
		private static readonly List<KeyValuePair<Object, float>> _DestroyQueue = new List<KeyValuePair<Object, float>>();
		private static HashSet<Tuple<Collider, Collider>> _Overlaps = new HashSet<Tuple<Collider, Collider>>();
		private static readonly Dictionary<Tuple<Type, string>, MethodInfo> _Methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

		private class CoroutineState
		{
			public MonoBehaviour Owner;
			public string Name;
			public Coroutine Handle = new Coroutine();
			public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
			public object Waiting;
			public int ResumeFrame;
			public float ResumeTime;
		}

		private class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Name;
			public float Time;
			public float Rate;
		}

		#region Host's part

		/// <summary>Empties the scene, prefabs, resources, touches, the clock and PlayerPrefs.</summary>
		public static void Reset()
		{
			foreach (GameObject obj in _Scene)
			{
				obj._Destroyed = true;
				foreach (Component component in obj._Components)
				{
					component._Destroyed = true;
				}
			}
			_Scene.Clear();
			_PendingStart.Clear();
			_Coroutines.Clear();
			_Invokes.Clear();
			_DestroyQueue.Clear();
			_Overlaps.Clear();
			Errors.Clear();
			Resources._Assets.Clear();
			Input._Touches = new Touch[0];
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			PlayerPrefs.DeleteAll();
		}

		/// <summary>A new object that is an asset: out of the scene, sent no messages, found by no Find.</summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name, true);
		}

		public static void RegisterResource(string path, Object asset)
		{
			Resources._Assets[path] = asset;
		}

		/// <summary>The touches of the next frame only.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			Input._Touches = touches;
		}

		/// <summary>Sends a host message (OnLevelWasLoaded, OnApplicationQuit, ...) to every active object.</summary>
		public static void SendMessageToAll(string methodName, object argument = null)
		{
			foreach (GameObject obj in ActiveObjects())
			{
				foreach (Component component in obj._Components.ToArray())
				{
					CallMessage(component, methodName, argument);
				}
			}
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / DeltaTime - 0.0001f);
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.time + maxSeconds;
			while (!condition() && Time.time < end)
			{
				Step();
			}
			return condition();
		}

		/// <summary>One frame of the engine's loop.</summary>
		public static void Step()
		{
			Time.frameCount++;
			// deltaTime is a fixed step times timeScale, not measured real time as in Unity, so
			// every frame lasts the same simulated time.
			Time.deltaTime = DeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;

			// Physics runs once per frame with the frame's delta time and no FixedUpdate is sent.
			// Unity steps physics on its own fixed time step, which can run several times or not
			// at all in one frame.
			RunStarts();
			StepPhysics();
			foreach (MonoBehaviour behaviour in RunningBehaviours())
			{
				CallMessage(behaviour, "Update", null);
			}
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour behaviour in RunningBehaviours())
			{
				CallMessage(behaviour, "LateUpdate", null);
			}
			RunCoroutines(true);
			RunDestroyQueue();
			Input._Touches = new Touch[0];
			if (_Coroutines.Exists(state => state.Waiting is CustomYieldInstruction))
			{
				// Something outside (a web request) is awaited: give it real time to answer.
				System.Threading.Thread.Sleep(1);
			}
		}

		#endregion

		#region Scene

		internal static void AddToScene(GameObject obj)
		{
			_Scene.Add(obj);
		}

		internal static List<GameObject> ActiveObjects()
		{
			return _Scene.FindAll(obj => !obj._Destroyed && obj.activeInHierarchy);
		}

		internal static IEnumerable<T> FindAll<T>()
		{
			foreach (GameObject obj in ActiveObjects())
			{
				foreach (Component component in obj._Components.ToArray())
				{
					if (!component._Destroyed && component is T found)
					{
						yield return found;
					}
				}
			}
		}

		private static List<MonoBehaviour> RunningBehaviours()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (MonoBehaviour behaviour in FindAll<MonoBehaviour>())
			{
				if (behaviour._Live && behaviour._Started)
				{
					result.Add(behaviour);
				}
			}
			return result;
		}

		private static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform._Children.ToArray())
			{
				foreach (GameObject obj in Tree(child.gameObject))
				{
					yield return obj;
				}
			}
		}

		/// <summary>Sends Awake, OnEnable and OnDisable as the behaviour's object and enabled flag now call for.</summary>
		internal static void Refresh(MonoBehaviour behaviour)
		{
			if (behaviour == null || behaviour.gameObject._IsAsset)
			{
				return;
			}
			if (!behaviour._Awoken && behaviour.gameObject.activeInHierarchy)
			{
				behaviour._Awoken = true;
				CallMessage(behaviour, "Awake", null);
			}
			bool live = !behaviour._Destroyed && behaviour._Awoken && behaviour._Enabled && behaviour.gameObject.activeInHierarchy;
			if (live && !behaviour._Live)
			{
				behaviour._Live = true;
				CallMessage(behaviour, "OnEnable", null);
				if (!behaviour._Started)
				{
					_PendingStart.Add(behaviour);
				}
			}
			else if (!live && behaviour._Live)
			{
				behaviour._Live = false;
				CallMessage(behaviour, "OnDisable", null);
			}
		}

		internal static void RefreshTree(GameObject root)
		{
			foreach (GameObject obj in Tree(root))
			{
				foreach (MonoBehaviour behaviour in obj.GetComponents<MonoBehaviour>())
				{
					Refresh(behaviour);
				}
			}
		}

		internal static void ComponentAdded(Component component)
		{
			InitSerialized(component, 0);
			Refresh(component as MonoBehaviour);
		}

		internal static void ParentChanged(GameObject obj)
		{
			Transform parent = obj.transform.parent;
			if (parent != null && parent.gameObject._IsAsset && !obj._IsAsset)
			{
				foreach (GameObject part in Tree(obj))
				{
					part._IsAsset = true;
					_Scene.Remove(part);
				}
				return;
			}
			RefreshTree(obj);
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
		}

		private static void RunDestroyQueue()
		{
			// A Destroy asked for during an OnDestroy is done in the same pass.
			List<KeyValuePair<Object, float>> due;
			while ((due = _DestroyQueue.FindAll(entry => entry.Value <= Time.time + 0.00001f)).Count > 0)
			{
				foreach (KeyValuePair<Object, float> entry in due)
				{
					_DestroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._Destroyed)
			{
				return;
			}
			GameObject gameObject = obj as GameObject;
			// A Transform passed to Destroy takes its whole object with it here, whereas Unity
			// refuses to destroy a Transform and logs an error.
			if (obj is Transform transform)
			{
				gameObject = transform.gameObject;
			}
			if (gameObject == null)
			{
				if (obj is Component component)
				{
					DestroyComponents(new List<Component> { component });
				}
				obj._Destroyed = true;
				return;
			}
			List<GameObject> parts = new List<GameObject>(Tree(gameObject));
			List<Component> components = new List<Component>();
			foreach (GameObject part in parts)
			{
				components.AddRange(part._Components.FindAll(component => !(component is Transform)));
			}
			DestroyComponents(components);
			gameObject.transform.SetParent(null, true);
			foreach (GameObject part in parts)
			{
				part.transform._Destroyed = true;
				part._Destroyed = true;
				_Scene.Remove(part);
			}
		}

		/// <summary>OnDisable to every live script, then OnDestroy, while all of them are still in place; then removes them.</summary>
		private static void DestroyComponents(List<Component> components)
		{
			components.RemoveAll(component => component._Destroyed);
			foreach (Component component in components)
			{
				if (component is MonoBehaviour behaviour && behaviour._Live)
				{
					behaviour._Live = false;
					CallMessage(behaviour, "OnDisable", null);
				}
			}
			foreach (Component component in components)
			{
				if (component is MonoBehaviour behaviour && behaviour._Awoken)
				{
					CallMessage(behaviour, "OnDestroy", null);
				}
			}
			foreach (Component component in components)
			{
				component._Destroyed = true;
				component.gameObject._Components.Remove(component);
			}
		}

		#endregion

		#region Messages

		internal static MethodInfo FindMethod(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			MethodInfo method;
			if (!_Methods.TryGetValue(key, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethodDefinition)
						{
							method = candidate;
							break;
						}
					}
				}
				_Methods[key] = method;
			}
			return method;
		}

		/// <summary>Calls the method of that name, private too, on a script; false when it has none.</summary>
		internal static bool CallMessage(Component component, string name, object argument)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null || behaviour._Destroyed)
			{
				return false;
			}
			MethodInfo method = FindMethod(behaviour.GetType(), name);
			if (method == null)
			{
				return false;
			}
			object[] arguments = null;
			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length == 1)
			{
				Type type = parameters[0].ParameterType;
				arguments = new[] { argument ?? (type.IsValueType ? Activator.CreateInstance(type) : null) };
			}
			object result = Call(method, behaviour, arguments);
			if (result is IEnumerator routine)
			{
				StartCoroutine(behaviour, routine, null);
			}
			return true;
		}

		private static object Call(MethodInfo method, object target, object[] arguments)
		{
			try
			{
				return method.Invoke(target, arguments);
			}
			catch (TargetInvocationException ex)
			{
				Errors.Add(ex.InnerException);
				Debug.LogError(ex.InnerException);
				return null;
			}
		}

		private static void RunStarts()
		{
			while (_PendingStart.Count > 0)
			{
				MonoBehaviour[] pending = _PendingStart.ToArray();
				_PendingStart.Clear();
				foreach (MonoBehaviour behaviour in pending)
				{
					if (behaviour._Live && !behaviour._Started && !behaviour._Destroyed)
					{
						behaviour._Started = true;
						CallMessage(behaviour, "Start", null);
					}
				}
			}
		}

		#endregion

		#region Invoke and coroutines

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float rate)
		{
			_Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Time = Time.time + delay, Rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			_Invokes.RemoveAll(entry => entry.Owner == owner && entry.Name == name);
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry entry in _Invokes.ToArray())
			{
				if (!_Invokes.Contains(entry))
				{
					continue;
				}
				if (entry.Owner == null)
				{
					_Invokes.Remove(entry);
				}
				else if (entry.Time <= Time.time + 0.00001f)
				{
					if (entry.Rate >= 0f)
					{
						entry.Time += Mathf.Max(entry.Rate, DeltaTime);
					}
					else
					{
						_Invokes.Remove(entry);
					}
					MethodInfo method = FindMethod(entry.Owner.GetType(), entry.Name);
					if (method != null)
					{
						Call(method, entry.Owner, null);
					}
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			CoroutineState state = new CoroutineState { Owner = owner, Name = name };
			state.Stack.Push(routine);
			_Coroutines.Add(state);
			Advance(state);
			return state.Handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (CoroutineState state in _Coroutines.FindAll(s => s.Owner == owner && s.Name == name))
			{
				Finish(state);
			}
		}

		private static void Finish(CoroutineState state)
		{
			state.Handle._Done = true;
			_Coroutines.Remove(state);
		}

		/// <summary>Runs the coroutine to its next yield and notes what it waits for.</summary>
		private static void Advance(CoroutineState state)
		{
			while (state.Stack.Count > 0)
			{
				IEnumerator top = state.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception ex)
				{
					Errors.Add(ex);
					Debug.LogError(ex);
					Finish(state);
					return;
				}
				if (!moved)
				{
					state.Stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
				{
					state.Stack.Push(nested);
					continue;
				}
				state.Waiting = yielded;
				state.ResumeFrame = Time.frameCount + 1;
				if (yielded is WaitForSeconds wait)
				{
					state.ResumeTime = Time.time + wait._Seconds;
				}
				return;
			}
			Finish(state);
		}

		private static bool IsReady(CoroutineState state, bool endOfFrame)
		{
			object waiting = state.Waiting;
			if (waiting is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (waiting is WaitForSeconds)
			{
				return Time.time + 0.00001f >= state.ResumeTime;
			}
			if (waiting is CustomYieldInstruction custom)
			{
				return !custom.keepWaiting;
			}
			if (waiting is Coroutine other)
			{
				return other._Done;
			}
			return Time.frameCount >= state.ResumeFrame;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (CoroutineState state in _Coroutines.ToArray())
			{
				if (!_Coroutines.Contains(state))
				{
					continue;
				}
				if (state.Owner == null || !state.Owner.gameObject.activeInHierarchy)
				{
					Finish(state);
				}
				else if (IsReady(state, endOfFrame))
				{
					Advance(state);
				}
			}
		}

		#endregion

		#region Physics

		/// <summary>Moves bodies by their velocity, then sends OnTriggerEnter for new overlaps of collider bounds and OnTriggerStay for kept ones, to both objects, when one has a Rigidbody.</summary>
		private static void StepPhysics()
		{
			foreach (Rigidbody body in FindAll<Rigidbody>())
			{
				if (!body.isKinematic)
				{
					// Bodies move by velocity alone, with no gravity, drag or collision response.
					// In Unity a non-kinematic Rigidbody falls under gravity by default.
					body.transform.position += body.velocity * Time.deltaTime;
				}
			}
			List<Collider> colliders = new List<Collider>(FindAll<Collider>()).FindAll(c => c.enabled);
			HashSet<Tuple<Collider, Collider>> overlaps = new HashSet<Tuple<Collider, Collider>>();
			List<KeyValuePair<Tuple<Collider, Collider>, string>> messages = new List<KeyValuePair<Tuple<Collider, Collider>, string>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					Rigidbody bodyA = a.attachedRigidbody;
					Rigidbody bodyB = b.attachedRigidbody;
					// Overlap is judged by bounds and isTrigger is never read, so any touching
					// pair with a Rigidbody gets trigger messages. Unity sends OnTrigger messages
					// only when one collider is a trigger, and tests the real shapes.
					if ((bodyA == null && bodyB == null) || bodyA == bodyB || a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds))
					{
						continue;
					}
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					overlaps.Add(pair);
					messages.Add(new KeyValuePair<Tuple<Collider, Collider>, string>(pair, _Overlaps.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter"));
				}
			}
			// A pair that stops overlapping is just dropped from the set; no OnTriggerExit is
			// sent, unlike Unity.
			_Overlaps = overlaps;
			foreach (KeyValuePair<Tuple<Collider, Collider>, string> message in messages)
			{
				SendTrigger(message.Key.Item1, message.Key.Item2, message.Value);
				SendTrigger(message.Key.Item2, message.Key.Item1, message.Value);
			}
		}

		private static void SendTrigger(Collider receiver, Collider other, string name)
		{
			if (receiver != null && other != null)
			{
				foreach (Component component in receiver.gameObject._Components.ToArray())
				{
					CallMessage(component, name, other);
				}
			}
		}

		#endregion

		#region Instantiate

		/// <summary>
		/// Copies a whole hierarchy: a new object of each component type, then its serialized fields
		/// (public or [SerializeField]); lists, arrays and [Serializable] classes deep; references into
		/// the copied hierarchy point at the copies. The copy enters the scene and gets Awake and OnEnable.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject root = original as GameObject;
			if (original is Component component)
			{
				root = component.gameObject;
			}
			if (root == null)
			{
				Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name;
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> created = new List<GameObject>();
			GameObject rootCopy = CopyObject(root, map, created);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component source && !(source is Transform))
				{
					CopyFields(source, pair.Value, map);
					InitSerialized(pair.Value, 0);
				}
			}
			rootCopy.name = root.name + "(Clone)";
			rootCopy.transform._LocalPosition = position ?? root.transform.position;
			rootCopy.transform._LocalRotation = rotation ?? root.transform.rotation;
			foreach (GameObject obj in created)
			{
				obj._IsAsset = false;
				_Scene.Add(obj);
			}
			foreach (GameObject obj in created)
			{
				foreach (MonoBehaviour behaviour in obj.GetComponents<MonoBehaviour>())
				{
					Refresh(behaviour);
				}
			}
			return original is Component ? (Object)map[original] : rootCopy;
		}

		private static GameObject CopyObject(GameObject source, Dictionary<object, object> map, List<GameObject> created)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.tag = source.tag;
			copy._ActiveSelf = source._ActiveSelf;
			created.Add(copy);
			map[source] = copy;
			if (source.transform is RectTransform)
			{
				copy.AddComponent<RectTransform>();
			}
			Transform from = source.transform;
			Transform to = copy.transform;
			to._LocalPosition = from._LocalPosition;
			to._LocalRotation = from._LocalRotation;
			to._LocalScale = from._LocalScale;
			map[from] = to;
			foreach (Component component in source._Components)
			{
				if (!(component is Transform) && !component._Destroyed)
				{
					Component componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
					componentCopy._GameObject = copy;
					copy._Components.Add(componentCopy);
					map[component] = componentCopy;
				}
			}
			foreach (Transform child in from.LiveChildren())
			{
				GameObject childCopy = CopyObject(child.gameObject, map, created);
				childCopy.transform._Parent = to;
				to._Children.Add(childCopy.transform);
			}
			return copy;
		}

		private static bool IsSerialized(FieldInfo field)
		{
			return !field.IsStatic && !field.IsInitOnly && !field.IsLiteral && !field.IsNotSerialized
				&& (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
				&& IsSerializableType(field.FieldType);
		}

		private static bool IsSerializableType(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			// Arrays and lists count as serialized however deeply they nest, so jagged arrays and
			// lists of lists get copied, which Unity's serializer does not do.
			if (type.IsArray)
			{
				return IsSerializableType(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(type.GetGenericArguments()[0]);
			}
			if (type.IsValueType && type.Namespace == "UnityEngine")
			{
				return true;
			}
			return (type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly != typeof(object).Assembly && !type.IsGenericType
				&& !typeof(Delegate).IsAssignableFrom(type);
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type type = source.GetType(); type != null && type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (IsSerialized(field))
					{
						field.SetValue(target, CloneValue(field.GetValue(source), map));
					}
				}
			}
		}

		/// <summary>Like the engine's serializer, leaves no serialized string, list, array or [Serializable] class null.</summary>
		private static void InitSerialized(object target, int depth)
		{
			// Nulls are filled only seven levels deep here, whereas Unity's serializer goes down
			// to ten.
			for (Type type = target.GetType(); type != null && type != typeof(Object) && depth < 7; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					Type fieldType = field.FieldType;
					if (!IsSerialized(field) || field.GetValue(target) != null || fieldType.IsValueType || typeof(Object).IsAssignableFrom(fieldType))
					{
						continue;
					}
					object value = fieldType == typeof(string) ? string.Empty
						: fieldType.IsArray ? Array.CreateInstance(fieldType.GetElementType(), 0)
						: fieldType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
							? Activator.CreateInstance(fieldType, true) : RuntimeHelpers.GetUninitializedObject(fieldType);
					InitSerialized(value, depth + 1);
					field.SetValue(target, value);
				}
			}
		}

		private static object CloneValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			if (value is Object reference)
			{
				object copy;
				return map.TryGetValue(reference, out copy) ? copy : value;
			}
			Type type = value.GetType();
			if (value is Array array)
			{
				Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					arrayCopy.SetValue(CloneValue(array.GetValue(i), map), i);
				}
				return arrayCopy;
			}
			if (value is IList list)
			{
				IList listCopy = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
				{
					listCopy.Add(CloneValue(item, map));
				}
				return listCopy;
			}
			if (type.IsValueType && type.Namespace == "UnityEngine")
			{
				return value;
			}
			object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, instance, map);
			return instance;
		}

		#endregion
	}
}
