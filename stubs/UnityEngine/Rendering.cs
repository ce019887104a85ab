// Stand-in for UnityEngine's renderers, materials, text meshes, particles, render settings, gizmos and layers (Unity is not on this machine): plain values, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Material : Object
	{
		internal Renderer owner;
		public Color color = Color.white;
		public Vector2 mainTextureScale = Vector2.one;
		public int renderQueue = 2000;

		public Material() { }
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTextureScale = source.mainTextureScale; renderQueue = source.renderQueue;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[1];

		/// <summary>
		/// Unity takes bounds from the mesh; this stub centres them on the position and sizes them
		/// by the lossy scale.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials[0] = value; }
		}

		public Material material
		{
			get { return Own(0); }
			set { sharedMaterial = value; }
		}

		Material Own(int i)
		{
			Material m = sharedMaterials[i];
			if (m == null || m.owner != this)
			{
				m = m == null ? new Material() : new Material(m);
				m.owner = this;
				sharedMaterials[i] = m;
			}
			return m;
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static float fogStartDistance, fogEndDistance = 300;
		public static Material skybox;
	}

	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public struct LayerMask
	{
		static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "" };
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string layerName)
		{
			int i = names.IndexOf(layerName);
			// An unlisted name is appended and gets a new index here; Unity returns -1 for an
			// undefined layer.
			if (i < 0) { i = names.Count; names.Add(layerName); }
			return i;
		}
	}
}
