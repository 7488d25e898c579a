// A plain stand-in for the Unity engine (3.x scripting API), which can't run here: only the members
// that the scripts, the start and the tests call, each doing what the engine does with it.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		//a destroyed object tests as null
		public static implicit operator bool (Object o){ return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator == (Object a, Object b){ return (bool)a || (bool)b ? ReferenceEquals(a, b) : true; }
		public static bool operator != (Object a, Object b){ return !(a == b); }

		//takes effect at the end of the frame
		public static void Destroy (Object obj){ if(obj) Engine.doomed.Add(obj); }

		//clones the object with its children and components; references inside the tree point at the clones
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation){
			var map = new Dictionary<Object, Object>();
			// A Component passed as the original fails this cast, while Unity clones that
			// component's whole object and returns the copied component.
			GameObject go = ((GameObject)original).copy(map);
			foreach(var o in map.Values)
				if(o is Component c && !(c is Transform)) c.remap(map);
			go.name += "(Clone)";
			go.transform.position = position;
			go.transform.rotation = rotation;
			if(Engine.playing)
				foreach(var o in map.Values)
					if(o is GameObject g && g.own) Engine.wake(g);
			return go;
		}

		//the components of that type on active objects
		public static Object[] FindObjectsOfType (System.Type type){
			var found = new List<Object>();
			foreach(var go in Engine.objects) if(go.own) found.AddRange(go.components.FindAll(type.IsInstanceOfType));
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		/// <summary>
		/// Any string may be set; Unity throws when a tag is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		internal bool own = true;	//the object's own active flag
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject (string name){
			this.name = name;
			transform = add(new Transform());
			Engine.objects.Add(this);
		}

		T add<T> (T c) where T : Component { c.go = this; components.Add(c); return c; }
		internal T get<T> () where T : Component {
			foreach(var c in components) if(c is T t) return t;
			return null;
		}

		//an object that turns active during play gets Awake the first time, OnEnable every time
		public bool active {
			get { return own; }
			set { bool was = own; own = value; if(value && !was && Engine.playing) Engine.wake(this); }
		}
		public void SetActiveRecursively (bool state){
			active = state;
			foreach(var t in transform.children.ToArray()) t.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = add(new T());
			if(c is MonoBehaviour b && own && Engine.playing) Engine.wake(b);
			return c;
		}
		public Component GetComponent (string type){
			foreach(var c in components) if(c.GetType().Name == type) return c;
			return null;
		}

		public Renderer renderer { get { return get<Renderer>(); } }
		public AudioSource audio { get { return get<AudioSource>(); } }
		public Rigidbody rigidbody { get { return get<Rigidbody>(); } }
		public ParticleEmitter particleEmitter { get { return get<ParticleEmitter>(); } }

		public static GameObject FindWithTag (string tag){
			// A tag that is not defined gives null here, unlike Unity, which throws.
			foreach(var go in Engine.objects) if(go.own && go.tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag (string tag){
			// A tag that is not defined gives an empty array here, unlike Unity, which throws.
			return Engine.objects.FindAll(go => go.own && go.tag == tag).ToArray();
		}

		internal GameObject copy (Dictionary<Object, Object> map){
			var go = new GameObject(name);
			go.tag = tag;
			go.own = own;
			map[this] = go;
			map[transform] = go.transform;
			go.transform.localPosition = transform.localPosition;
			go.transform.localRotation = transform.localRotation;
			go.transform.localScale = transform.localScale;
			foreach(var c in components)
				if(!(c is Transform)) map[c] = go.add(c.clone());
			foreach(var t in transform.children) t.gameObject.copy(map).transform.attach(go.transform);
			return go;
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }
		public bool CompareTag (string tag){ return go.tag == tag; }
		public Component GetComponent (string type){ return go.GetComponent(type); }

		internal virtual Component clone (){ return (Component)MemberwiseClone(); }
		internal void remap (Dictionary<Object, Object> map){
			for(var t = GetType(); t != typeof(Component); t = t.BaseType)
				foreach(var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					object v = f.GetValue(this);
					if(v is Object o && map.TryGetValue(o, out var m))
						f.SetValue(this, m);
					else if(v is Object[] a){
						a = (Object[])a.Clone();
						for(int i = 0; i < a.Length; i++)
							if(a[i] is Object e && map.TryGetValue(e, out m)) a[i] = m;
						f.SetValue(this, a);
					}
				}
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;
		//runs to the first yield at once
		public void StartCoroutine (IEnumerator routine){ Engine.resume(this, routine); }
		public void InvokeRepeating (string methodName, float time, float repeatRate){
			Engine.timers.Add(new Engine.timer { b = this, method = methodName, due = Time.time + time, rate = repeatRate });
		}
		internal override Component clone (){
			var b = (MonoBehaviour)base.clone();
			b.awoken = b.started = false;
			return b;
		}
	}

	//a child keeps its place and turn relative to its parent
	public sealed class Transform : Component {
		Transform above;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return above; }
			set { Vector3 p = position; Quaternion r = rotation; attach(value); position = p; rotation = r; }
		}
		internal void attach (Transform t){
			above?.children.Remove(this);
			above = t;
			t?.children.Add(this);
		}
		Vector3 point (Vector3 p){
			p = localPosition + localRotation * Vector3.Scale(localScale, p);
			return above?.point(p) ?? p;
		}
		Vector3 inverse_point (Vector3 p){
			p = Quaternion.Inverse(localRotation) * ((above?.inverse_point(p) ?? p) - localPosition);
			return Vector3.Scale(new Vector3(1 / localScale.x, 1 / localScale.y, 1 / localScale.z), p);
		}

		public Vector3 position {
			get { return above?.point(localPosition) ?? localPosition; }
			set { localPosition = above?.inverse_point(value) ?? value; }
		}
		public Quaternion rotation {
			get { return above?.rotation * localRotation ?? localRotation; }
			set { localRotation = Quaternion.Inverse(above?.rotation ?? Quaternion.identity) * value; }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Translate (Vector3 translation, Space relativeTo){
			position = position + (relativeTo == Space.World ? translation : rotation * translation);
		}
		public void Rotate (Vector3 eulers, Space relativeTo){
			rotation = relativeTo == Space.World ? Quaternion.Euler(eulers) * rotation : rotation * Quaternion.Euler(eulers);
		}
	}
}
