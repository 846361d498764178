// Stand-in for the Unity engine: GameObject (components, activation, messages down the tree, destruction).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		bool active = true;
		internal bool dying;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool root)
		{
			this.name = name;
			Transform t = new Transform();
			t.go = this;
			comps.Add(t);
			if (root) EngineHost.roots.Add(this);
		}

		public Transform transform { get { return (Transform)comps[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { Transform p = transform.par; return active && (p == null || p.go.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Refresh();
		}

		public T GetComponent<T>() { foreach (Component c in comps) if (c is T) return (T)(object)c; return default(T); }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in comps) if (c is T) l.Add((T)(object)c); return l.ToArray(); }
		public Component GetComponent(Type type) { foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c; return null; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			if (c is Transform) { ((Transform)c).Take(transform); comps[0] = c; return c; }
			comps.Add(c);
			c.Sync();
			return c;
		}

		// Calls the method on every component that has one (the start's mouse events).
		public void SendMessage(string methodName) { foreach (Component c in comps.ToArray()) Send(c, methodName); }

		// Awake/OnEnable/OnDisable on this object and its children, as their active state now asks.
		internal void Refresh()
		{
			if (destroyed) return;
			foreach (Component c in comps.ToArray()) c.Sync();
			foreach (Transform k in transform.kids.ToArray()) k.go.Refresh();
		}

		internal void Collect(List<GameObject> all)
		{
			all.Add(this);
			foreach (Transform k in transform.kids) k.go.Collect(all);
		}

		internal GameObject CloneTree(Dictionary<object, object> map)
		{
			GameObject g = new GameObject(name, false);
			g.active = active;
			g.tag = tag;
			map[this] = g;
			foreach (Component c in comps)
			{
				Component n = c is Transform && c.GetType() == typeof(Transform) ? g.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				if (c is Transform) g.comps[0] = n; else g.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform k in transform.kids)
			{
				Transform t = k.go.CloneTree(map).transform;
				t.par = g.transform;
				g.transform.kids.Add(t);
			}
			return g;
		}

		internal void Kill()
		{
			if (destroyed) return;
			List<GameObject> all = new List<GameObject>();
			Collect(all);
			foreach (GameObject g in all) g.dying = true;
			foreach (GameObject g in all) foreach (Component c in g.comps.ToArray()) c.Sync();
			foreach (GameObject g in all) foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Send(c, "OnDestroy");
			transform.Detach();
			foreach (GameObject g in all) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
		}

		internal void KillComponent(Component c)
		{
			c.destroyed = true;
			c.Sync();
			if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Send(c, "OnDestroy");
			comps.Remove(c);
		}
	}
}
