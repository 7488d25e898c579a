// A plain stand-in for the Unity engine's host part: the scene and the frame loop.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		internal sealed class timer {
			public MonoBehaviour b;
			public string method;	//an invoke, or
			public IEnumerator routine;	//a coroutine
			public float due, rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<timer> timers = new List<timer>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
		internal static bool playing;

		//empties the scene, as loading a new one does
		public static void Reset (){
			objects.Clear();
			doomed.Clear();
			timers.Clear();
			touching.Clear();
			Gizmos.icons.Clear();
			playing = false;
			Time.time = 0;
		}

		//runs frames of Time.deltaTime for that much game time
		public static void Run (float seconds){
			for(int n = (int)System.Math.Round(seconds / Time.deltaTime); n > 0; n--) frame();
		}

		static void frame (){
			if(!playing){
				playing = true;
				foreach(var go in objects.ToArray()) if(go.own) wake(go);
			}
			foreach(var b in behaviours()) if(!b.started && live(b)){ b.started = true; send(b, "Start"); }
			physics();
			foreach(var b in behaviours()) if(b.started) send(b, "Update");
			foreach(var t in timers.ToArray())
				if(Time.time + Time.deltaTime / 2 >= t.due && live(t.b)){
					if(t.routine == null){ t.due += t.rate; send(t.b, t.method); }
					else { timers.Remove(t); resume(t.b, t.routine); }
				}
			Gizmos.icons.Clear();
			// OnDrawGizmos is sent every frame here, while Unity calls it only when the editor
			// draws its scene view.
			foreach(var b in behaviours()) send(b, "OnDrawGizmos");
			foreach(var o in doomed.ToArray()) destroy(o);
			doomed.Clear();
			timers.RemoveAll(t => t.b.go.destroyed);
			Time.time += Time.deltaTime;
		}

		static List<MonoBehaviour> behaviours (){
			var all = new List<MonoBehaviour>();
			foreach(var go in objects)
				if(go.own) foreach(var c in go.components) if(c is MonoBehaviour b) all.Add(b);
			return all;
		}
		static bool live (MonoBehaviour b){ return b.go.own && !b.go.destroyed; }

		//only active objects get messages
		static void send (MonoBehaviour b, string message, params object[] args){
			if(!live(b)) return;
			var key = (b.GetType(), message);
			if(!methods.TryGetValue(key, out var m))
				methods[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(b, args);
		}

		internal static void wake (GameObject go){
			foreach(var c in go.components.ToArray()) if(c is MonoBehaviour b) wake(b);
		}
		internal static void wake (MonoBehaviour b){
			if(!b.awoken){ b.awoken = true; send(b, "Awake"); }
			send(b, "OnEnable");
		}

		internal static void resume (MonoBehaviour b, IEnumerator routine){
			if(!routine.MoveNext()) return;
			var w = routine.Current as WaitForSeconds;
			timers.Add(new timer { b = b, routine = routine, due = Time.time + (w != null ? w.seconds : Time.deltaTime) });
		}

		/// <summary>
		/// A component passed here is only flagged: it stays in its object's list and, as live
		/// looks only at the object, a MonoBehaviour destroyed alone keeps getting messages, while
		/// Unity removes the component and stops them.
		/// </summary>
		static void destroy (Object o){
			o.destroyed = true;
			if(!(o is GameObject go)) return;
			foreach(var t in go.transform.children.ToArray()) destroy(t.gameObject);
			foreach(var c in go.components) c.destroyed = true;
			go.transform.attach(null);
			objects.Remove(go);
		}

		//a rigidbody moves by its velocity and falls, resting on static colliders; overlaps with triggers are told
		static void physics (){
			var colliders = new List<Collider>();
			foreach(var go in objects) if(go.own && go.get<Collider>() is Collider c) colliders.Add(c);
			foreach(var go in objects.ToArray()){
				Rigidbody r = go.rigidbody;
				if(!go.own || r == null || r.isKinematic) continue;
				if(r.useGravity) r.velocity.y -= 9.81f * Time.deltaTime;
				go.transform.position = go.transform.position + r.velocity * Time.deltaTime;
				Collider c = go.get<Collider>();
				if(c == null || c.isTrigger) continue;
				foreach(var s in colliders){
					float top = s.middle.y + s.size.y / 2, bottom = c.middle.y - c.size.y / 2;
					if(s.isTrigger || s.rigidbody != null || c.middle.y <= s.middle.y || bottom >= top || !c.overlaps(s, false)) continue;
					go.transform.position = go.transform.position + new Vector3(0, top - bottom, 0);
					if(r.velocity.y < 0) r.velocity.y = 0;
				}
			}
			var now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < colliders.Count; i++)
				for(int j = i + 1; j < colliders.Count; j++){
					Collider a = colliders[i], b = colliders[j];
					// A pair is told here when either one is a trigger, even with no rigidbody on
					// either, which Unity requires; OnTriggerExit and OnTriggerStay are never
					// sent.
					if(!(a.isTrigger || b.isTrigger) || !a.overlaps(b, true)) continue;
					now.Add((a, b));
					if(touching.Contains((a, b))) continue;
					foreach(var k in a.go.components.ToArray()) if(k is MonoBehaviour m) send(m, "OnTriggerEnter", b);
					foreach(var k in b.go.components.ToArray()) if(k is MonoBehaviour m) send(m, "OnTriggerEnter", a);
				}
			touching = now;
		}
	}
}
