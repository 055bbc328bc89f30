using UnityEngine;

/// <summary>
/// Inspector hint: draws a vector field on one line, with description as its help text.
/// </summary>
public class CompactAttribute : PropertyAttribute
{
	public string description;
	
	public CompactAttribute(string description)
	{
		this.description = description;
	}
}
