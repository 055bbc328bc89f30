// Stand-in for 2D Toolkit's sprite: a small working replacement written from the scripts' calls.
using UnityEngine;

/// <summary>
/// A sprite with a tint, a mesh scale and the name of the sprite it shows. Nothing is drawn: the
/// values are only kept, and the bounds come from the object's renderer.
/// </summary>
public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;

	/// <summary>Scale of the sprite's mesh, apart from the transform's scale; FlipX negates x.</summary>
	public Vector3 scale = Vector3.one;

	[SerializeField] string spriteName;

	/// <summary>The name last given to SetSprite, null before.</summary>
	public string SpriteName { get { return spriteName; } }

	public void SetSprite(string spriteName)
	{
		this.spriteName = spriteName;
	}

	/// <summary>Rebuilds the mesh after color or scale changes; nothing to rebuild here.</summary>
	public void ForceBuild() { }

	/// <summary>Mirrors the sprite horizontally; a second call restores it.</summary>
	public void FlipX()
	{
		scale.x = -scale.x;
	}

	/// <summary>
	/// Bounds of the drawn sprite relative to the object's position (the scripts add center.x to
	/// the position to line the object up with the drawing): the renderer's bounds moved by
	/// -position, or without a renderer a unit box around the object times the scale.
	/// </summary>
	public Bounds GetBounds()
	{
		Renderer shown = GetComponent<Renderer>();
		if (shown != null)
		{
			Bounds bounds = shown.bounds;
			bounds.center -= transform.position;
			return bounds;
		}
		return new Bounds(Vector3.zero, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
	}
}
