/*
 * Saves a save-point number in PlayerPrefs under the object's name; currentSavePoint reads it
 * back, -1 if absent, and subclasses override load.
 */
using UnityEngine;

public class SalvableMonoBehaviour : MonoBehaviourExtends, ISalvable  
{
	protected string salvableName;
	
	protected override void Awake()
	{
		base.Awake();
		salvableName = name;
	}
	
	public virtual void save(int save)
	{
		PlayerPrefs.SetInt(salvableName, save);
	}
	
	public virtual void load(int save)
	{
		
	}
	
	public virtual int currentSavePoint()
	{
		return PlayerPrefs.GetInt(salvableName, -1);
	}
}
