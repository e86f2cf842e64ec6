// Stand-in for the Unity engine (not Unity's code): objects, components and what they hold.
using System.Collections;

namespace UnityEngine
{
	public class Object
	{
		bool destroyed;
		public virtual string name { get; set; }
		internal virtual bool alive => !destroyed;

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.alive;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object o)
		{
			// Immediate here: the object tests false and leaves Engine.objects at once, where
			// Unity delays destruction until after the current Update loop.
			o.destroyed = true;
			Engine.objects.Remove(o as GameObject);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = (GameObject)original;
			var copy = new GameObject(source.name + "(Clone)") { layer = source.layer };
			foreach (var c in source.components.Where(c => !(c is Transform)))
			{
				// Shallow copy: references to the source's other components stay pointing at the
				// source, and children are not copied; Unity remaps such references to the clone.
				var part = (Component)c.MemberwiseClone();
				part.gameObject = copy;
				copy.components.Add(part);
			}
			copy.transform.position = position;
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool alive => gameObject;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		Vector3 local;
		Transform above;
		public Vector3 position
		{
			get => above ? above.position + local : local;
			set => local = above ? value - above.position : value;
		}
		public Transform parent
		{
			get => above;
			set { var p = position; above = value; position = p; }
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public void MovePosition(Vector3 position) => transform.position = position;
	}

	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;
	}

	public struct ContactPoint { public Vector3 normal; }
	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
	}
	public struct RaycastHit { public Collider collider; }

	public class Material { public Color color = new Color(1, 1, 1, 1); }
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}
	public class Sprite : Object { }
	public class SpriteRenderer : Renderer { public Sprite sprite; }
	public class TextMesh : Component { public string text = ""; }

	public class ParticleSystem : Component
	{
		public int particleCount;
		public bool enableEmission = true;
		/// <summary>
		/// Only Emit raises the count and nothing lowers it; in Unity particles expire and emission
		/// adds them over time.
		/// </summary>
		public void Emit(int count) => particleCount += count;
	}

	public class Animator : Component
	{
		public readonly SortedDictionary<string, object> parameters = new SortedDictionary<string, object>();
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;
	}
}
