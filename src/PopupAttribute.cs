using UnityEngine;

/// <summary>
/// Inspector hint: shows a field as a popup where labels[i] selects values[i], with description as
/// its help text.
/// </summary>
public class PopupAttribute : PropertyAttribute
{
	public string description;
	public string[] labels;
	public object[] values;
	
	public PopupAttribute(string description, string[] labels, object[] values)
	{
		this.description = description;
		this.labels = labels;
		this.values = values;
	}
}
