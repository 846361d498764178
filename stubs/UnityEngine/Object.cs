// Stand-in for the Unity engine: Object (fake null, Instantiate, Destroy), components, behaviours and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

	public class Object
	{
		[NonSerialized] string objName;
		[NonSerialized] internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null ? c.go.name : objName; }
			set { Component c = this as Component; if (c != null) c.go.name = value; else objName = value; }
		}

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : (object)a == b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// Unity also has overloads that take a parent together with a position and rotation, or a
		/// flag for world space; they are absent here.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, null, null, parent); }

		// Copies the whole tree, remaps references into it, then wakes the copy as Unity does before returning.
		static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				Object o = (Object)New(original.GetType());
				CopyFields(original, o, map, 0);
				o.name = original.name + "(Clone)";
				return o;
			}
			GameObject root = src.CloneTree(map);
			foreach (var kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
			root.name = src.name + "(Clone)";
			Transform t = root.transform, s = src.transform;
			if (parent != null) { t.par = parent; parent.kids.Add(t); }
			else
			{
				EngineHost.roots.Add(root);
				t.localPosition = position ?? s.position;
				t.localRotation = rotation ?? s.rotation;
			}
			root.Refresh();
			return (Object)map[original];
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		// Unity's rule: public or [SerializeField], not [NonSerialized], of a type it can store; the engine's own state is all kept.
		static bool Serialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) return false;
			if (Engine(f.DeclaringType)) return true;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Storable(f.FieldType);
		}

		static bool Engine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		static bool Storable(Type t)
		{
			// Nested collections such as int[][] or List<List<int>> pass here and are copied,
			// though Unity does not serialize them.
			if (t.IsArray) return t.GetArrayRank() == 1 && Storable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || Engine(t) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			object c;
			if (v is Object) return map.TryGetValue(v, out c) ? c : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && Engine(t)) return v;
			Delegate d = v as Delegate;
			if (d != null) return d.Target != null && map.TryGetValue(d.Target, out c) ? Delegate.CreateDelegate(t, c, d.Method) : d;
			if (depth > 10) return null;
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			IList l = v as IList;
			if (l != null)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			object copy = t.IsValueType ? v : New(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}

		/// <summary>
		/// Unlike Unity's Destroy, this one has no optional delay parameter.
		/// </summary>
		public static void Destroy(Object obj) { if (obj != null && !EngineHost.pendingDestroy.Contains(obj)) EngineHost.pendingDestroy.Add(obj); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject) ((GameObject)o).Kill();
			else if (o is Component) ((Component)o).go.KillComponent((Component)o);
			else o.destroyed = true;
		}

		static Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

		// A message: the first method of that name and arity up the class chain, private ones included.
		internal static bool Send(Object target, string message, params object[] args)
		{
			Type type = target.GetType();
			MethodInfo m;
			if (!messages.TryGetValue((type, message, args.Length), out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (x.Name == message && x.GetParameters().Length == args.Length) { m = x; break; }
				messages[(type, message, args.Length)] = m;
			}
			if (m == null) return false;
			try
			{
				IEnumerator r = m.Invoke(target, args) as IEnumerator;
				if (r != null) ((MonoBehaviour)target).StartCoroutine(r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		/// <summary>
		/// These members still reach the game object after a destroy, whereas Unity throws
		/// MissingReferenceException there.
		/// </summary>
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		internal virtual void Sync() { }
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { on = value; Sync(); } }
		public bool isActiveAndEnabled { get { return on && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, live, started;

		// Brings the messages in line with the state: Awake once when first active, then OnEnable/OnDisable.
		internal override void Sync()
		{
			if (!awoken && On()) { awoken = true; Send(this, "Awake"); }
			bool want = awoken && enabled && On();
			if (want && !live) { live = true; Send(this, "OnEnable"); }
			else if (!want && live) { live = false; Send(this, "OnDisable"); }
			if (!On()) StopAllCoroutines();
		}

		bool On() { return !destroyed && !go.dying && go.activeInHierarchy; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			c.Step();
			if (!c.done) EngineHost.routines.Add(c);
			return c;
		}

		public void StopAllCoroutines() { foreach (Coroutine c in EngineHost.routines) if (c.owner == (object)this) c.done = true; }
	}

	/// <summary>
	/// Empty here: Unity's ScriptableObject also offers CreateInstance.
	/// </summary>
	public class ScriptableObject : Object { }
}
