// A plain stand-in for the Unity engine's components and services that the scripts call.
using System.Collections.Generic;

namespace UnityEngine {

	public enum Space { World, Self }

	public static class Time {
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
	}

	//stored settings, kept in memory
	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt (string key){ ints.TryGetValue(key, out int v); return v; }
		public static void SetInt (string key, int value){ ints[key] = value; }
		public static void DeleteAll (){ ints.Clear(); }
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds){ this.seconds = seconds; }
	}

	//keeps the icons drawn in the last frame
	public static class Gizmos {
		public static readonly List<(Vector3 center, string name)> icons = new List<(Vector3, string)>();
		public static void DrawIcon (Vector3 center, string name){ icons.Add((center, name)); }
	}

	public sealed class Camera : Component {
		//the camera on the object tagged MainCamera
		public static Camera main { get { return GameObject.FindWithTag("MainCamera")?.get<Camera>(); } }
	}

	public sealed class Material : Object { }

	public sealed class Renderer : Component {
		public bool enabled = true;
		Material own;
		//each renderer its own
		public Material material { get { return own ?? (own = new Material()); } set { own = value; } }
		internal override Component clone (){
			var r = (Renderer)base.clone();
			r.own = null;
			return r;
		}
	}

	public sealed class ParticleEmitter : Component {
		public bool emit = true;
		public int particleCount { get; private set; }	//how many Emit() calls it had
		public void Emit (){ particleCount++; }
	}

	public sealed class AudioSource : Component {
		public bool isPlaying { get; private set; }
		public void Play (){ isPlaying = true; }
		public void Stop (){ isPlaying = false; }
	}

	public sealed class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true, isKinematic;
		//one frame's step of the force over the mass
		public void AddRelativeForce (Vector3 force){ velocity = velocity + transform.rotation * force * (Time.deltaTime / mass); }
		public void AddForceAtPosition (Vector3 force, Vector3 position){ velocity = velocity + force * (Time.deltaTime / mass); }
	}

	//a box, kept level, around the object's position
	public sealed class Collider : Component {
		public Vector3 center, size = Vector3.one;
		public bool isTrigger;
		internal Vector3 middle { get { return transform.position + center; } }
		internal bool overlaps (Collider o, bool height){
			Vector3 d = middle - o.middle, s = (size + o.size) / 2;
			return System.Math.Abs(d.x) < s.x && System.Math.Abs(d.z) < s.z && (!height || System.Math.Abs(d.y) < s.y);
		}
	}
}
