// Stand-in for Unity's Transform and RectTransform: a real hierarchy holding local position,
// rotation and scale, with the world values worked out through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[SerializeField]
		internal Vector3 _LocalPosition = Vector3.zero;
		[SerializeField]
		internal Quaternion _LocalRotation = Quaternion.identity;
		[SerializeField]
		internal Vector3 _LocalScale = Vector3.one;
		internal Transform _Parent;
		internal readonly List<Transform> _Children = new List<Transform>();

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Vector3 localPosition { get { return _LocalPosition; } set { _LocalPosition = value; } }
		public Vector3 localScale { get { return _LocalScale; } set { _LocalScale = value; } }

		public Vector3 lossyScale
		{
			get { return _Parent == null ? _LocalScale : Vector3.Scale(_Parent.lossyScale, _LocalScale); }
		}

		public Vector3 position
		{
			get { return _Parent == null ? _LocalPosition : _Parent.TransformPoint(_LocalPosition); }
			set { _LocalPosition = _Parent == null ? value : _Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _Parent == null ? _LocalRotation : _Parent.rotation * _LocalRotation; }
			set { _LocalRotation = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _LocalRotation.eulerAngles; }
			set { _LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			// It scales by lossyScale, then turns by the world rotation. This matches Unity's
			// matrix product only while no rotated object sits under a non-uniformly scaled
			// parent. With parent scale (2,1,1) and a child turned 90° about z, the child's point
			// (1,0,0) gives (0,2,0) here but (0,1,0) in Unity.
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			return Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);
		}

		public Transform parent
		{
			get { return _Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (_Parent != null)
			{
				_Parent._Children.Remove(this);
			}
			_Parent = newParent;
			if (newParent != null)
			{
				newParent._Children.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				_LocalScale = _Parent == null ? worldScale : Divide(worldScale, _Parent.lossyScale);
			}
			EngineHost.ParentChanged(gameObject);
		}

		internal void ReplaceWith(Transform other)
		{
			other._LocalPosition = _LocalPosition;
			other._LocalRotation = _LocalRotation;
			other._LocalScale = _LocalScale;
			other._Parent = _Parent;
			if (_Parent != null)
			{
				_Parent._Children[_Parent._Children.IndexOf(this)] = other;
			}
			foreach (Transform child in _Children)
			{
				child._Parent = other;
				other._Children.Add(child);
			}
			_Destroyed = true;
		}

		public int childCount { get { return LiveChildren().Count; } }

		public Transform GetChild(int index)
		{
			return LiveChildren()[index];
		}

		internal List<Transform> LiveChildren()
		{
			return _Children.FindAll(child => !child._Destroyed);
		}

		/// <summary>Goes by index over the live children, as the engine does: a child removed on the way shifts the ones after it.</summary>
		public IEnumerator GetEnumerator()
		{
			for (int index = 0; index < childCount; index++)
			{
				yield return GetChild(index);
			}
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void Rotate(Vector3 eulerAngles)
		{
			_LocalRotation = _LocalRotation * Quaternion.Euler(eulerAngles);
		}
	}

	/// <summary>
	/// It adds nothing to Transform here; Unity's RectTransform carries anchors, pivot, sizeDelta
	/// and rect.
	/// </summary>
	public class RectTransform : Transform
	{
	}

	public enum Space
	{
		World,
		Self
	}
}
