// Stand-in for the Unity engine: camera, renderers, materials, sprites, particles, canvases and 2D physics fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public Color backgroundColor;
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		// The first active camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject g in EngineHost.SceneObjects())
					if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() != null && g.GetComponent<Camera>().enabled) return g.GetComponent<Camera>();
				return null;
			}
		}

		/// <summary>
		/// This always projects orthographically, even when orthographic is false, whereas Unity
		/// uses the perspective frustum for such cameras.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 local = new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward); }
	}

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100;
		public Texture2D texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		[NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTexture = source.mainTexture;
			floats = new Dictionary<string, float>(source.floats);
		}
		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0; }
	}

	// Each renderer gets its own copy of its shared material the first time `material` is read.
	public class Renderer : Component
	{
		public Material sharedMaterial;
		public int sortingOrder;
		[NonSerialized] Material own;
		public Material material
		{
			get { if (own == null) own = sharedMaterial == null ? new Material() : new Material(sharedMaterial); return own; }
			set { own = value; sharedMaterial = value; }
		}
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float playbackSpeed = 1;
		/// <summary>
		/// Emit does nothing in this stub, whereas Unity spawns that many particles at once.
		/// </summary>
		public void Emit(int count) { }
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public int sortingOrder;
	}
	public class CanvasGroup : Behaviour
	{
		public bool interactable = true, blocksRaycasts = true;
	}

	public class Rigidbody2D : Component { public Vector2 velocity; }
	public class BoxCollider2D : Behaviour { public Vector2 size = Vector2.one, offset; }
	public class CircleCollider2D : Behaviour { }
	public static class Physics2D { public static Vector2 gravity = new Vector2(0, -9.81f); }

	public class GUIStyle { }
}
