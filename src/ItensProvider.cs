/*
 * Lists the item kinds and maps each to its Description text. CollectedItem uses that text as the
 * Resources name of the item prefab.
 */
using UnityEngine;
using System.ComponentModel;

public class ItensProvider
{
	public enum Itens
	{
		[Description("JetPack")]
		JET_PATK,
		[Description("Bomb")]
		BOMB,
		[Description("Wall")]
		WALL,
		[Description("Invencible")]
		INVENCIBLE,
	} 
	public static string getItemName(ItensProvider.Itens value)
	{
		return DescriptionUtil.getDescription(value);
	}
}
