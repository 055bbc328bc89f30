/*
 * Holds one item prefab for the player, shows its sprite on a button, and instantiates the prefab
 * beside or under the player when the button is pressed. An attached item that is still alive is
 * destroyed first, and the new one is spawned from its destroy callback. A point counter drops by
 * lostPointsWhenDied on death, floored at zero, and the held item is cleared then. At level end
 * any live item is destroyed and this component is disabled.
 */
using UnityEngine;

public class PlayerItem : MonoBehaviourExtends 
{
	public tk2dButton itemButton;
	
	protected int _itemTimeUsed;
	public int ItemTimeUsed
	{
		get {return _itemTimeUsed;}
	}
	
	[MultiRange(0, 5, "Pontos que o player irá perder quando morrer.")]
	public int lostPointsWhenDied;
	
	protected tk2dSprite itemButtonSprite;
	
	protected GameObject _currentItem;
	public GameObject currentItem
	{
		get {return _currentItem;}
	}

	protected ItemBase lastItemBase;
	
	protected int _currentPoints;
	public int currentPoints
	{
		get {return _currentPoints;}
	}
	
	protected int currentAddPoints;
	
	void Awake()
	{
		currentAddPoints = 1;
		
		_itemTimeUsed = 0;
		MessageDispatcher.AddListener<LevelEndMessage>("onLevelEnd", onLevelEnd);
		MessageDispatcher.AddListener<PlayerMessage>("onDeath", onPlayerDeath);
		
		if(itemButton != null)
		{
			itemButton.buttonPress = onItemButtonPress;	
		
			itemButtonSprite = itemButton.gameObject.GetComponent<tk2dSprite>();
			// The button stays hidden until addItem gives it a sprite.
			itemButton.gameObject.active = false;
		}
	}
	
	void OnDestroy () 
	{
		MessageDispatcher.RemoveListener<LevelEndMessage>("onLevelEnd", onLevelEnd);
		MessageDispatcher.RemoveListener<PlayerMessage>("onDeath", onPlayerDeath);
	}

	public void addItem(GameObject newItem, string itemSpriteName)
	{
		_currentItem = newItem;
		
		// An empty sprite name stores the item but leaves the button hidden.
		if(itemButtonSprite != null && itemSpriteName.Length > 0)
		{
			itemButton.gameObject.active = true;
			itemButtonSprite.SetSprite(itemSpriteName.ToLower());
		}
	}
	
	protected void activateCurrentItem()
	{
		if(_currentItem == null)
		{
			return;
		}
		
		// An attached item must finish destroying before the next one spawns; destroyAndAdd then
		// calls addNewItem.
		if(lastItemBase && lastItemBase.addToPlayer)
		{
			lastItemBase.itemDestroyDelegate = destroyAndAdd;
			lastItemBase.destroyItem();			
		}
		else
		{
			addNewItem();
		}
	}
	
	protected void addNewItem()
	{
		GameObject item = Instantiate(_currentItem) as GameObject;
		lastItemBase = item.GetComponent<ItemBase>();
		
		// Prefabs without ItemBase are still instantiated, but they are not counted or positioned
		// and the button stays showing.
		if(lastItemBase != null)
		{
			_itemTimeUsed++;
			itemButton.gameObject.active = false;

			lastItemBase.target = transform;

			if(lastItemBase.addToPlayer)
			{
				lastItemBase.itemDestroyDelegate = lastItemDestroy;
				item.transform.parent = transform;
				item.transform.localPosition = new Vector3(lastItemBase.initialPosition.x, lastItemBase.initialPosition.y,0);
			}
			else
			{
				item.transform.position = transform.position + new Vector3(lastItemBase.initialPosition.x, lastItemBase.initialPosition.y,0);
			}
		}
	}
	
	public void lastItemDestroy(ItemBase item)
	{
		lastItemBase = null;
	}
	
	public void destroyAndAdd(ItemBase item)
	{
		lastItemBase = null;
		addNewItem();
	}
	
	public void setItemPoints(int points)
	{
		_currentPoints = points;
	}
	
	public void addPoint()
	{
		_currentPoints += currentAddPoints;
	}
	
	/// <summary>
	/// Changes how much each addPoint adds, starting from 1; calls accumulate, e.g. +1 then +2
	/// makes each point worth 4.
	/// </summary>
	public void changeCurrentAddPoint(int changeAddPoint)
	{
		currentAddPoints += changeAddPoint;
	}
	
	/// Events
	public void onItemButtonPress(tk2dButton button)
	{
		activateCurrentItem();
	}

	public void onLevelEnd(Message message)
	{
		if(lastItemBase != null)
		{
			lastItemBase.destroyItem();
		}				
		
		isEnabled = false;
		if(itemButton != null) itemButton.transform.position = Vector3.forward * 15;
	}
	
	protected void onPlayerDeath(Message message)
	{
		if(lastItemBase != null)
		{
			lastItemBase.destroyItem();
		}
		
		_currentItem = null;

		_currentPoints -= lostPointsWhenDied; 
		
		if(itemButton != null) itemButton.gameObject.active = false;
		
		if(_currentPoints < 0)
		{
			_currentPoints = 0;
		}
	}
}
