// Stand-in for 2D Toolkit's text mesh: a small working replacement written from the scripts' calls.
using UnityEngine;

/// <summary>A text with a colour; Commit applies them to the mesh, which here only keeps them.</summary>
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	public void Commit() { }
}
