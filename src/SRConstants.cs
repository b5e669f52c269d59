using UnityEngine;

/// <summary>
/// Colours, unit conversions and small helpers shared across the game.
/// </summary>
public static class SRConstants
{
	// Grease stains left by destroyed ships, enemies and animals
	public static readonly Color PLAYER_GREASE_COLOR = new Color(0.25f, 0.25f, 0.3f, 1.0f);
	public static readonly Color ENEMY_GREASE_COLOR = new Color(0.3f, 0.55f, 0.2f, 1.0f);
	public static readonly Color ENEMY_MILKY_GREASE_COLOR = new Color(0.95f, 0.95f, 0.9f, 1.0f);
	public static readonly Color ANIMAL_ONE_GREASE_COLOR = new Color(0.85f, 0.3f, 0.3f, 1.0f);
	public static readonly Color ANIMAL_TWO_GREASE_COLOR = new Color(0.3f, 0.5f, 0.85f, 1.0f);
	public static readonly Color ANIMAL_THREE_GREASE_COLOR = new Color(0.9f, 0.8f, 0.3f, 1.0f);
	public static readonly Color ANIMAL_FOUR_GREASE_COLOR = new Color(0.6f, 0.35f, 0.8f, 1.0f);
	public static readonly Color ANIMAL_FIVE_GREASE_COLOR = new Color(0.95f, 0.55f, 0.2f, 1.0f);
	public static readonly Color ANIMAL_SIX_GREASE_COLOR = new Color(0.35f, 0.8f, 0.75f, 1.0f);
	
	// Darkens the Background and Trim tiles so the playfield stands out
	public static readonly Color TILE_BACKGROUND_TINT_COLOR = new Color(0.5f, 0.5f, 0.6f, 1.0f);
	
	// Text input box colours, the same yellow and purple as the menu buttons
	public static readonly Color TEXT_INPUT_BOX_COLOR_SELECTED = new Color(220/255.0f, 209/255.0f, 107/255.0f, 1.0f);
	public static readonly Color TEXT_INPUT_BOX_COLOR_UNSELECTED = new Color(59/255.0f, 35/255.0f, 86/255.0f, 1.0f);
	
	public const float DEGREES_TO_RADIANS = Mathf.Deg2Rad;
	
	/// <summary>
	/// The point at angleDegrees on a circle of the given radius around center. A negative radius
	/// gives the point on the opposite side, behind the angle.
	/// </summary>
	public static Vector2 calculatePointOnCircle(float radius, float angleDegrees, Vector2 center)
	{
		return new Vector2(center.x + radius * Mathf.Cos(angleDegrees * DEGREES_TO_RADIANS),
			center.y + radius * Mathf.Sin(angleDegrees * DEGREES_TO_RADIANS));
	}
	
	/// <summary>
	/// Applies the saved 0..11 volume levels the way the settings sliders do: level over 11, and
	/// level 0 is silent.
	/// </summary>
	public static void setSoundAndMusicVolume()
	{
		FSoundManager.soundSource.volume = getVolume("preferenceSoundVolume");
		FSoundManager.musicSource.volume = getVolume("preferenceMusicVolume");
	}
	
	private static float getVolume(string preferenceName)
	{
		int volumeLevel = SRPlayerSaveData.getPreferenceInt(preferenceName);
		
		if (volumeLevel > 0)
		{
			return volumeLevel / 11.0f;
		}
		
		return 0f;
	}
}
