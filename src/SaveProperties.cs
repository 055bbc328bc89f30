using System.ComponentModel;

/// <summary>
/// PlayerPrefs keys; SaveAndLoadUtil reads each Description as the key text.
/// </summary>
public enum SaveProperties
{
	[Description("current_item")]
	CURRENT_ITEM,
	[Description("current_level")]
	CURRENT_LEVE,
	[Description("max_level")]
	MAX_LEVEL,
	[Description("current_points")]
	CURRENT_POINTS,
	[Description("current_save_point")]
	CURRENT_SAVE_POINT,
	[Description("level_points")]
	LEVEL_POINTS,
	[Description("level_stars")]
	LEVEL_STARS,
	[Description("game_complete")]
	GAME_COMPLETE,
	[Description("audio_enabled")]
	AUDIO_ENBLED,
}
