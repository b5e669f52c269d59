using UnityEngine;

/// <summary>
/// The player's saves on PlayerPrefs: preferences under their own names, boosts under "powerup"
/// plus the PowerupType number, lifetime totals under "stats" plus their name. Bools are kept as
/// 1 or 0. Changes reach the disk when savePlayerData runs.
/// </summary>
public static class SRPlayerSaveData
{
	public static bool preferenceExists(string preferenceName)
	{
		return PlayerPrefs.HasKey(preferenceName);
	}
	
	public static bool getPreferenceBool(string preferenceName)
	{
		return PlayerPrefs.GetInt(preferenceName) == 1;
	}
	
	public static void setPreferenceBool(string preferenceName, bool value)
	{
		PlayerPrefs.SetInt(preferenceName, value ? 1 : 0);
	}
	
	public static int getPreferenceInt(string preferenceName)
	{
		return PlayerPrefs.GetInt(preferenceName);
	}
	
	public static void setPreferenceInt(string preferenceName, int value)
	{
		PlayerPrefs.SetInt(preferenceName, value);
	}
	
	public static string getPreferenceString(string preferenceName)
	{
		return PlayerPrefs.GetString(preferenceName);
	}
	
	public static void setPreferenceString(string preferenceName, string value)
	{
		PlayerPrefs.SetString(preferenceName, value);
	}
	
	/// <summary>
	/// A boost never saved answers its minimum: 1, or 8 for PickupRadius (the collector radius).
	/// </summary>
	public static float getPowerupValue(int powerupID)
	{
		float minValue = 1f;
		
		if (powerupID == (int)PowerupType.PickupRadius)
		{
			minValue = 8f;
		}
		
		return PlayerPrefs.GetFloat("powerup" + powerupID, minValue);
	}
	
	public static void setPowerupValue(int powerupID, float value)
	{
		PlayerPrefs.SetFloat("powerup" + powerupID, value);
	}
	
	// Adds one level's count to the lifetime total
	public static void addStatsValue(string statsName, int value)
	{
		PlayerPrefs.SetInt("stats" + statsName, getStatsValue(statsName) + value);
	}
	
	public static int getStatsValue(string statsName)
	{
		return PlayerPrefs.GetInt("stats" + statsName);
	}
	
	public static void savePlayerData()
	{
		PlayerPrefs.Save();
	}
}
