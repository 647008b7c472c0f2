// Stand-in for Unity's built-in components: colliders and rigidbodies (bounds only, no solver),
// renderers and materials (nothing is drawn), the camera's projection, audio, the animator (it
// keeps the values it is given), particle systems, and Physics.Raycast against collider bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		/// <summary>The world box around a local box, through this object's transform.</summary>
		internal static Bounds LocalBox(Transform transform, Vector3 center, Vector3 size)
		{
			Bounds result = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int corner = 0; corner < 8; corner++)
			{
				Vector3 offset = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, (corner & 4) == 0 ? -0.5f : 0.5f);
				result.Encapsulate(transform.TransformPoint(center + Vector3.Scale(offset, size)));
			}
			return result;
		}

		public virtual Bounds bounds { get { return LocalBox(transform, Vector3.zero, Vector3.one); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return LocalBox(transform, center, size); } }
	}

	/// <summary>There are no meshes here: the box of its renderer, or a unit box.</summary>
	public class MeshCollider : Collider
	{
		public override Bounds bounds
		{
			get { return renderer != null ? renderer.bounds : LocalBox(transform, Vector3.zero, Vector3.one); }
		}
	}

	/// <summary>Moves its object by its velocity each frame; forces change the velocity by their mass-free amount.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity = Vector3.zero;

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
			{
				velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
			}
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
	}

	/// <summary>Nothing is drawn. Like the engine, the first read of material or materials gives this renderer its own copies.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		private bool _Instanced;

		private Material[] Instanced()
		{
			if (!_Instanced)
			{
				Material[] own = new Material[Mathf.Max(1, sharedMaterials.Length)];
				for (int i = 0; i < own.Length; i++)
				{
					own[i] = i < sharedMaterials.Length && sharedMaterials[i] != null ? new Material(sharedMaterials[i]) : new Material();
				}
				sharedMaterials = own;
				_Instanced = true;
			}
			return sharedMaterials;
		}

		public Material material
		{
			get { return Instanced()[0]; }
			set { Instanced()[0] = value; }
		}

		public Material[] materials
		{
			get { return (Material[])Instanced().Clone(); }
			set
			{
				sharedMaterials = (Material[])value.Clone();
				_Instanced = true;
			}
		}

		/// <summary>A unit box through this object's transform.</summary>
		public Bounds bounds
		{
			get { return Collider.LocalBox(transform, Vector3.zero, Vector3.one); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int pixelWidth = 800;
		public int pixelHeight = 600;

		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		/// <summary>The enabled camera of the scene tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		/// <summary>A ray from the near plane of this perspective camera through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfHeight * aspect, (position.y * 2f - 1f) * halfHeight, 1f);
			Vector3 direction = (transform.rotation * local).normalized;
			return new Ray(transform.position + direction * nearClipPlane, direction);
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Plays nothing aloud: Play marks the source as playing its clip.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Sprite : Object
	{
	}

	/// <summary>Nothing is animated: the animator keeps the triggers, integers and cross-fades it is given.</summary>
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		private readonly Dictionary<string, int> _Integers = new Dictionary<string, int>();
		private readonly HashSet<string> _Triggers = new HashSet<string>();

		public string LastCrossFade { get; private set; }

		public void SetTrigger(string name) { _Triggers.Add(name); }
		public bool IsTriggerSet(string name) { return _Triggers.Contains(name); }
		public void SetInteger(string name, int value) { _Integers[name] = value; }

		public int GetInteger(string name)
		{
			int value;
			return _Integers.TryGetValue(name, out value) ? value : 0;
		}

		public void CrossFade(string stateName, float transitionDuration)
		{
			LastCrossFade = stateName;
		}
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity);
		}

		/// <summary>The nearest enabled collider whose bounds the ray enters within the distance; one that holds the origin is not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				float distance;
				Bounds box = collider.bounds;
				if (collider.enabled && !box.Contains(ray.origin) && box.IntersectRay(ray, out distance) && distance <= nearest)
				{
					nearest = distance;
					found = true;
					hitInfo.collider = collider;
					hitInfo.point = ray.GetPoint(distance);
					hitInfo.normal = FaceNormal(box, hitInfo.point);
				}
			}
			return found;
		}

		private static Vector3 FaceNormal(Bounds box, Vector3 point)
		{
			Vector3 local = point - box.center;
			Vector3 extents = box.extents;
			float[] ratios = { Mathf.Abs(local.x) / Mathf.Max(extents.x, 1e-6f), Mathf.Abs(local.y) / Mathf.Max(extents.y, 1e-6f), Mathf.Abs(local.z) / Mathf.Max(extents.z, 1e-6f) };
			if (ratios[0] >= ratios[1] && ratios[0] >= ratios[2])
			{
				return new Vector3(Mathf.Sign(local.x), 0, 0);
			}
			return ratios[1] >= ratios[2] ? new Vector3(0, Mathf.Sign(local.y), 0) : new Vector3(0, 0, Mathf.Sign(local.z));
		}
	}
}
