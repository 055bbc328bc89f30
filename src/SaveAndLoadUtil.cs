/*
 * Reads and writes game progress in PlayerPrefs, taking each key from the Description text of a
 * SaveProperties value through DescriptionUtil. Per-level points and stars append "_" and the
 * level number to their key, and their setters only ever raise the stored value. Level and max
 * level default to 1 and audio defaults to on; the rest default to 0 or an empty string.
 */
using UnityEngine;

public class SaveAndLoadUtil
{
	public static string getCurrentItem()
	{
		return PlayerPrefs.GetString(DescriptionUtil.getDescription(SaveProperties.CURRENT_ITEM));
	}
	
	public static int getCurrentLevel()
	{
		return PlayerPrefs.GetInt(DescriptionUtil.getDescription(SaveProperties.CURRENT_LEVE), 1);
	}
	
	public static int getMaxLevel()
	{
		return PlayerPrefs.GetInt(DescriptionUtil.getDescription(SaveProperties.MAX_LEVEL), 1);
	}
	
	public static int getCurrentPoints()
	{
		return PlayerPrefs.GetInt(DescriptionUtil.getDescription(SaveProperties.CURRENT_POINTS));
	}
	
	public static int getCurrentSavePoint()
	{
		return PlayerPrefs.GetInt(DescriptionUtil.getDescription(SaveProperties.CURRENT_SAVE_POINT));
	}
	
	/// <summary>
	/// Example: level 3 reads the LEVEL_POINTS description followed by "_3".
	/// </summary>
	public static int getLevelPoints(int level)
	{
		string levelPoints = DescriptionUtil.getDescription(SaveProperties.LEVEL_POINTS);
		
		levelPoints += "_"+level;
		
		return PlayerPrefs.GetInt(levelPoints, 0);
	}
	
	public static int getLevelStarts(int level)
	{
		string levelHadStars = DescriptionUtil.getDescription(SaveProperties.LEVEL_STARS);
		
		levelHadStars += "_"+level;
		
		return PlayerPrefs.GetInt(levelHadStars, 0);
	}
	
	public static bool getGameComplet()
	{
		// Stored as 1 or 0; any other stored number reads as false.
		return PlayerPrefs.GetInt(DescriptionUtil.getDescription(SaveProperties.GAME_COMPLETE), 0) == 1;
	}
	
	public static bool getAudioEnabled()
	{
		return PlayerPrefs.GetInt(DescriptionUtil.getDescription(SaveProperties.AUDIO_ENBLED), 1) == 1;
	}

	public static void setCurrentItem(string currentItem)
	{
		PlayerPrefs.SetString(DescriptionUtil.getDescription(SaveProperties.CURRENT_ITEM), currentItem);
	}
	
	public static void setCurrentLevel(int level)
	{
		PlayerPrefs.SetInt(DescriptionUtil.getDescription(SaveProperties.CURRENT_LEVE), level);
		
		// Raising the current level past the recorded maximum also raises the maximum; going back
		// leaves it unchanged.
		if(level > getMaxLevel())
		{
			setMaxLevel(level);
		}
	}
	
	public static void setMaxLevel(int level)
	{	
		PlayerPrefs.SetInt(DescriptionUtil.getDescription(SaveProperties.MAX_LEVEL), level);
	}
	
	public static void setCurrentPoints(int points)
	{
		PlayerPrefs.SetInt(DescriptionUtil.getDescription(SaveProperties.CURRENT_POINTS), points);
	}
	
	public static void setCurrentSavePoint(int savePoint)
	{
		PlayerPrefs.SetInt(DescriptionUtil.getDescription(SaveProperties.CURRENT_SAVE_POINT), savePoint);
	}
	
	public static void setLevelPoints(int level, float points)
	{
		string levelPoints = DescriptionUtil.getDescription(SaveProperties.LEVEL_POINTS);
		
		levelPoints += "_"+level;

		// The comparison uses the float before truncation, so stored 5 with points 5.7 passes 5 <
		// 5.7 and writes 5 again.
		if(PlayerPrefs.GetInt(levelPoints) < points)
		{
			PlayerPrefs.SetInt(levelPoints, (int)points);
		}
	}
	
	public static void setLevelStarts(int level, int stars)
	{
		string levelHadStars = DescriptionUtil.getDescription(SaveProperties.LEVEL_STARS);
		
		levelHadStars += "_"+level;
		
		// Stars for a level only ever go up; an equal or lower count is ignored.
		if(PlayerPrefs.GetInt(levelHadStars) < stars)
		{	
			PlayerPrefs.SetInt(levelHadStars, stars);
		}
	}
	
	public static void setGameComplet(bool gameComplete)
	{
		PlayerPrefs.SetInt(DescriptionUtil.getDescription(SaveProperties.GAME_COMPLETE), gameComplete ? 1 : 0);
	}
	
	public static void setAudioEnabled(bool audioEnabled)
	{
		PlayerPrefs.SetInt(DescriptionUtil.getDescription(SaveProperties.AUDIO_ENBLED), audioEnabled ? 1 : 0);
	}
}
