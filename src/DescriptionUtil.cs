/*
 * Turns an enum value into the text of its Description attribute by reflecting on the matching
 * field, and falls back to the value's own name when there is none.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.ComponentModel;

public class DescriptionUtil
{
	public static string getDescription(Enum value)
	{
		FieldInfo info = value.GetType().GetField(value.ToString());
		
		DescriptionAttribute[] descriptionAttributes = (DescriptionAttribute[])info.GetCustomAttributes(typeof(DescriptionAttribute), false);
		
		if (descriptionAttributes != null && descriptionAttributes.Length > 0)
		{
			return descriptionAttributes[0].Description;
		}
		
		return value.ToString();
	}
}
