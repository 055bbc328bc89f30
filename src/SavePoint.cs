/*
 * Makes its box collider a trigger and calls saveItemDelegate, if set, when an object carrying
 * PlataformMove enters.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class SavePoint : MonoBehaviour
{
	public delegate void SaveItemDeletage (SavePoint savePoint);
	
	public int saveNumber;
	
	public SaveItemDeletage saveItemDelegate;
		
	void Awake () 
	{
		collider.isTrigger = true;
	}
	
	void OnTriggerEnter (Collider collider) 
	{
		if(collider.gameObject.GetComponent<PlataformMove>())
		{
			if(saveItemDelegate != null)
			{
				saveItemDelegate(this);
			}
		}
	}
}
