/*
 * Restores the last checkpoint on scene start and records new ones. Start reads the save point,
 * item and points through SaveAndLoadUtil, reloads salvable objects saved at that point, restores
 * the player's item and points, and moves the player to the matching SavePoint. Each SavePoint
 * calls saveNewPoint on entry, storing the current item and points. On death the player returns to
 * the current point with the item cleared and points reduced. At level end the fields are reset in
 * memory only.
 */
using UnityEngine;
using System.Collections.Generic;

	public class SaveAndLoadManager : MonoBehaviourExtends 
	{	
		public bool cleanWhenStart;
		public GameObject player;
		public List<SavePoint> savePoints;
		
		protected int currentLevel;
		protected int currentSavePoint;
		protected string currentItem;
		protected int currentItemPoints;
		
		protected PlayerItem playerItem;
		
		protected SalvableMonoBehaviour[] saveObjects;

		protected override void Awake()
		{
			base.Awake();
			
			// DeleteAll clears every key, including the level and audio keys SaveAndLoadUtil
			// keeps.
			if(cleanWhenStart)
			{
				PlayerPrefs.DeleteAll();
			}

			// Collected once; salvable objects created later are neither saved nor loaded.
			saveObjects = FindObjectsOfType(typeof(SalvableMonoBehaviour)) as SalvableMonoBehaviour[];

			MessageDispatcher.AddListener<LevelEndMessage>("onLevelEnd", onLevelEnd);		
			MessageDispatcher.AddListener<PlayerMessage>("onDeath", onPlayerDeath);
		}
		
		void Start ()
		{
			loadProperties();
			
			// Save point 0 is what a missing key reads as, so a fresh start is written straight
			// away.
			if(currentSavePoint == 0)
			{
				saveProperties();
			}
			
			playerItem = player.GetComponent<PlayerItem>();
			
			if(playerItem)
			{
				// The stored item string serves both as a Resources path and as the button sprite
				// name.
				if(currentItem != null && currentItem.Length > 0)
				{
					GameObject  item = Resources.Load(currentItem) as GameObject;

					if(item != null)
					{
						playerItem.addItem(item, currentItem);
					}
				}
				
				playerItem.setItemPoints(currentItemPoints);
			}
			
			SavePoint savePointTemp = null;

			foreach (SavePoint savePoint in savePoints)
			{
				savePoint.saveItemDelegate = saveNewPoint;
				
				if(savePointTemp == null)
				{
					if(savePoint.saveNumber == currentSavePoint)
					{
						savePointTemp = savePoint;
					}
				}
			}
			
			if(savePointTemp != null)
			{
				player.transform.position = savePointTemp.transform.position;
			}
		}
		
		void OnDestroy () 
		{
			MessageDispatcher.RemoveListener<LevelEndMessage>("onLevelEnd", onLevelEnd);
			MessageDispatcher.RemoveListener<PlayerMessage>("onDeath", onPlayerDeath);
		}
		
		//// Events
		
		public void saveNewPoint(SavePoint savePoint)
		{
			// Save point 0 never triggers a save, and re-entering the current point does nothing.
			if(savePoint.saveNumber != 0 && savePoint.saveNumber != currentSavePoint)
			{
				currentSavePoint = savePoint.saveNumber;
	
				currentItem = playerItem.currentItem ? playerItem.currentItem.name : string.Empty;
				currentItemPoints = playerItem.currentPoints;
		
				saveProperties();
			}
		}
		
		public void restartSaves()
		{
			currentSavePoint = 0;
			currentItem = string.Empty;
			currentItemPoints = 0;
		}
		
		protected SavePoint getSavePoint(int savePointNumber)
		{
			foreach (SavePoint savePoint in savePoints) 
			{	
				if(savePoint.saveNumber == savePointNumber)
				{
					return savePoint;
				}
			}
			
			return null;
		}
		
		protected virtual void loadProperties()
		{
			currentLevel = SaveAndLoadUtil.getCurrentLevel();
			currentSavePoint = SaveAndLoadUtil.getCurrentSavePoint();			
			currentItem = SaveAndLoadUtil.getCurrentItem();
			currentItemPoints = SaveAndLoadUtil.getCurrentPoints();
			
			foreach (SalvableMonoBehaviour saveObject in saveObjects)
			{
				if(saveObject != null && saveObject.transform != null && saveObject.currentSavePoint() == currentSavePoint)
				{
					saveObject.load(currentSavePoint);
				}	
			}
		}
		
		protected virtual void saveProperties()
		{
			SaveAndLoadUtil.setCurrentSavePoint(currentSavePoint);			
			SaveAndLoadUtil.setCurrentItem(currentItem);
			SaveAndLoadUtil.setCurrentPoints(currentItemPoints);
			
			foreach (SalvableMonoBehaviour saveObject in saveObjects)
			{
				if(saveObject != null)
				{
					saveObject.save(currentSavePoint);
				}	
			}
		}
		
		//// Events
		protected void onLevelEnd(Message message)
		{
			restartSaves();
		}
	
		protected void onPlayerDeath(Message message)
		{
			currentItem = string.Empty;
			// Mirrors PlayerItem's own death handling, so the next save carries the reduced
			// points; both handlers listen to the same message.
			currentItemPoints -= playerItem.lostPointsWhenDied;

			if(currentItemPoints < 0)
			{
				currentItemPoints = 0;
			}
			
			SavePoint temp = getSavePoint(currentSavePoint);

			if(temp != null)
			{
				player.transform.position = temp.transform.position;
			}
			
			foreach (SalvableMonoBehaviour saveObject in saveObjects)
			{
				if(saveObject != null && saveObject.transform != null && saveObject.currentSavePoint() == currentSavePoint)
				{
					saveObject.load(currentSavePoint);
				}	
			}
		}
	}
