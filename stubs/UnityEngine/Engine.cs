// Stand-in for the Unity engine (not Unity's code): time, input, levels, physics queries and the frame loop
// that calls the scripts in Unity's order. Engine is the host's side: it is not part of Unity's API.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode { None, Space, RightArrow }

	public static class Time
	{
		internal static int frame;
		/// <summary>
		/// Fixed at 0.02 s, unlike Unity, where deltaTime in Update is the measured length of the
		/// frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time => frame * deltaTime;
	}

	public static class Input
	{
		// Set by the host: the key down in this frame (null for none) and the axes held.
		public static string pressed;
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool anyKeyDown => pressed != null;
		public static bool GetKeyDown(KeyCode key) => pressed == key.ToString();
		public static float GetAxisRaw(string axis) => axes.GetValueOrDefault(axis);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) => Console.WriteLine($"Gizmos: sphere at {(Vector2)center}, radius {radius}");
		public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"Gizmos: line from {(Vector2)from} to {(Vector2)to}");
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(string name) => Engine.pending = name;
		public static void LoadLevel(int index) => Engine.pending = Engine.levels[index];
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			float nearest = maxDistance;
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
			// Every collider is treated as an axis-aligned box of its size, and a ray starting
			// inside one hits it at distance 0, whereas Unity's raycasts do not detect colliders
			// that contain the ray's origin.
			foreach (var c in Engine.Colliders().Where(c => (layerMask >> c.gameObject.layer & 1) == 1))
			{
				Vector3 p = c.transform.position;
				float[] centre = { p.x, p.y, p.z }, half = { c.size.x / 2, c.size.y / 2, c.size.z / 2 };
				float enter = 0, exit = nearest;
				for (int i = 0; i < 3; i++)
				{
					float t1 = (centre[i] - half[i] - o[i]) / d[i], t2 = (centre[i] + half[i] - o[i]) / d[i];
					if (d[i] != 0)
					{
						enter = Math.Max(enter, Math.Min(t1, t2));
						exit = Math.Min(exit, Math.Max(t1, t2));
					}
					else if (Math.Abs(o[i] - centre[i]) > half[i])
						exit = -1;
				}
				if (enter <= exit)
				{
					nearest = enter;
					hit.collider = c;
				}
			}
			return hit.collider;
		}
	}

	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static string[] levels;
		internal static string pending;
		static Action<string> build;
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();
		static readonly Dictionary<(Collider, Collider), Collision[]> touching = new();

		// Starts a run: levels in build order, the host's builder of a level by name, and the first level.
		public static void Run(string[] levelNames, Action<string> builder, string first)
		{
			levels = levelNames;
			build = builder;
			Time.frame = 0;
			Input.pressed = null;
			Input.axes.Clear();
			Load(first);
		}

		static void Load(string name)
		{
			objects.Clear();
			routines.Clear();
			touching.Clear();
			pending = null;
			Application.loadedLevel = Array.IndexOf(levels, name);
			build(name);
			Console.WriteLine("Loaded level " + name);
		}

		// Takes a built object out of the level, as a prefab is.
		public static GameObject Prefab(GameObject o)
		{
			objects.Remove(o);
			return o;
		}

		public static void Frame()
		{
			foreach (var b in Behaviours().Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start", null);
			}
			foreach (var b in Behaviours())
				Call(b, "FixedUpdate", null);
			Contacts();
			foreach (var b in Behaviours())
				Call(b, "Update", null);
			foreach (var r in routines.ToArray())
				if (!r.owner || Time.time >= r.at)
				{
					routines.Remove(r);
					if (r.owner)
						Resume(r.owner, r.routine);
				}
			Time.frame++;
			Input.pressed = null;
			if (pending != null)
				Load(pending);
		}

		// Sends a message to every behaviour of an active object, as Unity's SendMessage does.
		public static void Send(GameObject o, string message, object argument = null)
		{
			foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
				Call(b, message, argument);
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			// Any yielded value other than WaitForSeconds, null included, is due at once, so a
			// routine started in Update can resume again in the same frame's routine pass; Unity
			// waits for the next frame.
			if (routine.MoveNext())
				routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		internal static Collider[] Colliders() => objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Collider>()).Where(c => c).ToArray();

		static MonoBehaviour[] Behaviours() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

		static void Call(MonoBehaviour b, string message, object argument)
		{
			var m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && b && b.gameObject.activeSelf)
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { argument }, null);
		}

		static void Contacts()
		{
			var colliders = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Vector3 d = a.transform.position - b.transform.position;
					float ox = (a.size.x + b.size.x) / 2 - Math.Abs(d.x), oy = (a.size.y + b.size.y) / 2 - Math.Abs(d.y);
					if ((!a.rigidbody && !b.rigidbody) || ox <= 0 || oy <= 0 || !a || !b)
						continue;
					now.Add((a, b));
					if (touching.ContainsKey((a, b)))
						continue;
					if (a.isTrigger || b.isTrigger)
					{
						touching[(a, b)] = null;
						Send(a.gameObject, "OnTriggerEnter", b);
						Send(b.gameObject, "OnTriggerEnter", a);
						continue;
					}
					var normal = ox < oy ? new Vector3(Math.Sign(d.x), 0, 0) : new Vector3(0, d.y < 0 ? -1 : 1, 0);
					var met = touching[(a, b)] = new[] { Met(b, normal), Met(a, normal * -1) };
					Send(a.gameObject, "OnCollisionEnter", met[0]);
					Send(b.gameObject, "OnCollisionEnter", met[1]);
				}
			foreach (var pair in touching.Keys.Except(now).ToArray())
			{
				var met = touching[pair];
				touching.Remove(pair);
				// Trigger pairs are dropped here without a message: this stub never sends
				// OnTriggerExit, which Unity does.
				if (met == null)
					continue;
				met[0].contacts = met[1].contacts = new ContactPoint[0];
				Send(pair.Item1.gameObject, "OnCollisionExit", met[0]);
				Send(pair.Item2.gameObject, "OnCollisionExit", met[1]);
			}
		}

		static Collision Met(Collider other, Vector3 normal) => new Collision { collider = other, contacts = new[] { new ContactPoint { normal = normal } } };
	}
}
