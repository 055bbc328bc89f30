using UnityEngine;

/// <summary>
/// Inspector hint: limits a numeric field to min..max and shows description as its help text.
/// </summary>
public class MultiRangeAttribute : PropertyAttribute
{
	public float min;
	public float max;
	public string description;
	
	public MultiRangeAttribute(float min, float max, string description)
	{
		this.min = min;
		this.max = max;
		this.description = description;
	}
}
