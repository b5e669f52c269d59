/*
 * Collects one level's play statistics in a single shared object and turns them into HTTP GET
 * request addresses. Game code writes the public fields directly, passes player coordinates to
 * addPosition every frame so they are sampled at a fixed interval, and records hostile sightings
 * with recordHostile. getVersionCheckURL and getStatURL both refresh the platform name first, then
 * append build, device identifier and player name. getStatURL returns null unless the statistics
 * preference is on, and appends hardware details when gameState is zero or the level's results
 * when it is positive. clearStats resets everything between levels, including the sampled path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class SRStatsTracker {
	
	
	
    // Singleton instance
    private static SRStatsTracker instance;


    // Stats variables
    public string platform = "unknown";
    /// <summary>
    /// Selects what getStatURL appends: zero sends device hardware details, a positive value sends
    /// this level's results, and a negative value sends only the common fields.
    /// </summary>
    public int gameState;
    public int missionNumber;
    public int levelNumber;
    public int targetAnimal;
    public bool victory;
    public float hitPoints;
    public float totalTime;
    public float remainingTime;
    public float powerupHaste;
    public float powerupDamage;
    public float powerupAcceleration;
    public float powerupHackDefense;
    public float damageReduction;
    public float pickupRadius;
    public float debuffMovement;
    public int timeBonus;
    public int enemiesDestroyed;
    public int animalsDestroyed;
    public int animalsCollected;
    public int animalsStarved;
    public int playerScore;
    //
    // GPS track of the player's travel through the level
    //
    private List<Vector2> positionList = new List<Vector2>();
    //
    // GPS position/time of the most recently recorded hostile
    //
    public Vector2 hostilePosition = Vector2.zero;
    public float hostileTime;
    //
    // Time that must pass to trigger an update to the position list
    //
    public float pathDeltaTime;
    /// <summary>
    /// Minimum accumulated deltaTime between two samples in addPosition, in the same units the
    /// caller passes; clearStats restores it to 0.5.
    /// </summary>
    public float pathDeltaTimeInterval = 0.5f;
	
	
	
    /// <summary>
    /// The private constructor makes the Instance property the only way to obtain the object.
    /// </summary>
    private SRStatsTracker() {
    }
    public static SRStatsTracker Instance {
		get {
			if (instance == null) {
                instance = new SRStatsTracker();
            }
			return instance;
		}
	}
    //
    // Clears a level's statistics
    //
    public void clearStats() {
        // setPlatform changes this only for the platforms it lists, so on any other platform the
        // stats report "unknown" after a clear.
        platform = "unknown";
        gameState = 0;
        missionNumber = 0;
        levelNumber = 0;
        targetAnimal = 0;
        victory = false;
        hitPoints = 0;
        totalTime = 0;
        remainingTime = 0;
        powerupHaste = 0;
        powerupDamage = 0;
        powerupAcceleration = 0;
        powerupHackDefense = 0;
        damageReduction = 0;
        pickupRadius = 0;
        debuffMovement = 0;
        timeBonus = 0;
        enemiesDestroyed = 0;
        animalsDestroyed = 0;
        animalsCollected = 0;
        animalsStarved = 0;
        playerScore = 0;
        // The list is emptied rather than replaced, so the same list object is reused across
        // levels.
        positionList.Clear();
        hostilePosition = Vector2.zero;
        hostileTime = 0;
        pathDeltaTime = 0;
        pathDeltaTimeInterval = 0.5f;
    }
    //
    // Adds a new location posiiton
    //
    public void addPosition(float deltaTime, float playerX, float playerY) {
        // Time carries over between calls. With an interval of 0.5 and steps of 0.2, the third
        // call reaches 0.6, records a point and keeps 0.1. Reaching exactly 0.5 does not trigger a
        // sample. A single large step records at most one point, and the excess carries into later
        // calls.
        pathDeltaTime += deltaTime;
        if (pathDeltaTime > pathDeltaTimeInterval) {
            pathDeltaTime -= pathDeltaTimeInterval;
            positionList.Add(new Vector2(playerX, playerY));
        }
    }
    //
    // Records the position of the most recently discovered hostile
    //
    public void recordHostile(Vector2 currentPosition, float timeRemaining) {
        hostilePosition = currentPosition;
        hostileTime = timeRemaining;
    }
    //
    // Sets the platform
    //
    private void setPlatform() {
        // The checks are compared in order, and a platform not listed keeps the previous value of
        // platform.
        if (Application.platform == RuntimePlatform.OSXEditor) {
            platform = "OSXEditor";
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer) {
            platform = "OSXPlayer";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer) {
            platform = "WindowsPlayer";
        }
        else if (Application.platform == RuntimePlatform.OSXWebPlayer) {
            platform = "OSXWebPlayer";
        }
        else if (Application.platform == RuntimePlatform.OSXDashboardPlayer) {
            platform = "OSXDashboardPlayer";
        }
        else if (Application.platform == RuntimePlatform.WindowsWebPlayer) {
            platform = "WindowsWebPlayer";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor) {
            platform = "WindowsEditor";
        }
        else if (Application.platform == RuntimePlatform.LinuxPlayer) {
            platform = "LinuxPlayer";
        }
    }
    //
    // Builts the position list string
    //
    private string getPositionList() {
        StringBuilder sb = new StringBuilder();
        // An empty path yields an empty string.
        if (positionList.Count > 0) {
            for(int i = 0; i < positionList.Count; i++) {
                // Each point becomes "x,y:" with its parts truncated toward zero, so (12.7, -3.4)
                // gives "12,-3:". The last entry also ends with a colon.
                sb.Append((int)positionList[i].x + "," + (int)positionList[i].y + ":");
            }
        }
        return sb.ToString();
    }
    //
    // Builds the version check URL
    //
    public string getVersionCheckURL() {
        // The platform is refreshed on every call, so the value reflects where the game is running
        // now.
        setPlatform();
        string URL = "http://stats.example/site/drspacezoo-stats.acc?Auth=YOUR_AUTH_KEY";
        URL += "&Platform=" + platform;
        URL += "&Version=0.2.2 - Itch";
        URL += "&Build=24";
        URL += "&Type=" + 0;
        URL += "&Client=" + SystemInfo.deviceUniqueIdentifier;
        URL += "&Player=" + Uri.EscapeDataString(SRPlayerSaveData.getPreferenceString("preferencePlayerName").Replace(" ", "_"));
        // Every space in the whole address becomes an underscore, including spaces in the version
        // text and in the player name.
        URL = URL.Replace(" ", "_");
        return URL;
    }
    //
    // Builds the stat URL
    //
    public string getStatURL() {
        // When statistics are turned off, nothing is built and the method returns null, so callers
        // must check the result before sending it.
        if (SRPlayerSaveData.getPreferenceBool("preferenceStatistics")) {
            setPlatform();
            string URL = "http://stats.example/site/drspacezoo-stats.acc?Auth=YOUR_AUTH_KEY";
            URL += "&Platform=" + platform;
            URL += "&Version=0.2.2 - Itch";
            URL += "&Build=24";
            URL += "&Type=" + 0;
            URL += "&Client=" + SystemInfo.deviceUniqueIdentifier;
		    URL += "&Player=" + Uri.EscapeDataString(SRPlayerSaveData.getPreferenceString("preferencePlayerName").Replace(" ", "_"));
            if (gameState == 0) {
                URL += "&SGDN=" + SystemInfo.graphicsDeviceName;
                URL += "&SGDV=" + SystemInfo.graphicsDeviceVendor;
                URL += "&SGDVS=" + SystemInfo.graphicsDeviceVersion;
                URL += "&SGMS=" + SystemInfo.graphicsMemorySize;
                URL += "&SGSL=" + SystemInfo.graphicsShaderLevel;
                URL += "&SNPOT=" + SystemInfo.npotSupport;
                URL += "&SOS=" + SystemInfo.operatingSystem;
                URL += "&SPC=" + SystemInfo.processorCount;
                URL += "&SPT=" + SystemInfo.processorType;
            }
            else if (gameState > 0) {
                // The victory flag is sent as "Y" or "N" rather than as a boolean.
                string GV = "N";
                if (victory) {
                    GV = "Y";
                }
                URL += "&GM=" + missionNumber;
                URL += "&GL=" + levelNumber;
                URL += "&GS=" + gameState;
                URL += "&GV=" + GV;
                URL += "&GHP=" + hitPoints;
                URL += "&GTT=" + totalTime;
                URL += "&GTR=" + remainingTime;
                URL += "&PPH=" + powerupHaste;
                URL += "&PPD=" + powerupDamage;
                URL += "&PPA=" + powerupAcceleration;
                URL += "&PPHD=" + powerupHackDefense;
                URL += "&PPDR=" + damageReduction;
                URL += "&PPR=" + pickupRadius;
                URL += "&PDM=" + debuffMovement;
                URL += "&SPS=" + playerScore;
                URL += "&STB=" + timeBonus;
                URL += "&SAC=" + animalsCollected;
                URL += "&SAS=" + animalsStarved;
                URL += "&SAD=" + animalsDestroyed;
                URL += "&SED=" + enemiesDestroyed;
                // The last hostile sighting is truncated like the path points, giving "x,y" with
                // no trailing colon. If no sighting was recorded, it sends "0,0".
                URL += "&PHP=" + (int)hostilePosition.x + "," + (int)hostilePosition.y;
                URL += "&PHT=" + hostileTime;
                // The whole sampled path goes into a single parameter, so the address grows with
                // the length of the level.
                URL += "&PPL=" + getPositionList();
            }
            URL = URL.Replace(" ", "_");
            return URL;
        }
        // Reached only when the statistics preference is off.
        return null;
    }
}
