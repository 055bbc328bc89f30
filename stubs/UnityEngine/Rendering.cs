// Part of the plain stand-in of the engine: textures, materials and renderers (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	/// <summary>Named texture slots; "_MainTex" is the main texture.</summary>
	public class Material : Object
	{
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}

		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_Textures.TryGetValue(propertyName, out t) ? t : null;
		}
	}

	/// <summary>
	/// Its bounds are a box of the host-set size around its object's position, times the scale and a
	/// sprite's mesh scale (empty on a prefab, which is in no scene). Its
	/// material is its own: first read on a renderer that has none of its own, it copies the one it shares.
	/// </summary>
	public class Renderer : Component
	{
		bool m_Enabled = true;
		public Vector3 size;
		Material m_Material;
		[NonSerialized] bool m_OwnMaterial;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Bounds bounds
		{
			get
			{
				if (gameObject.IsPrefab) return new Bounds(Vector3.zero, Vector3.zero);
				Vector3 s = transform.lossyScale;
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				if (sprite != null) s = Vector3.Scale(s, sprite.scale);
				return new Bounds(transform.position, Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
			}
		}

		public Material material
		{
			get
			{
				if (!m_OwnMaterial)
				{
					if (m_Material == null)
					{
						m_Material = new Material();
					}
					else
					{
						m_Material = new Material(m_Material);
						m_Material.name += " (Instance)";
					}
					m_OwnMaterial = true;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				m_OwnMaterial = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
