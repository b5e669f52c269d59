/*
 * Boots the app and switches between full-screen pages. Start initializes Futile, loads shared
 * art, font and music, fills in missing preferences, sends one web request and shows the main
 * menu. changePage builds the page for a PageType from the stored mission and level numbers, swaps
 * it onto the stage and calls its Start; game pages also set the stats tracker's gameState. A
 * coroutine handles the web reply and may add an update button to the main menu if that menu is
 * still showing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SRSpaceZoo : MonoBehaviour
{
	/// <summary>
	/// Set in Start; game pages reach this object through it, for example to send stats.
	/// </summary>
	public static SRSpaceZoo instance;
	
	private Page currentPage;
	/// <summary>
	/// Read by the web-request coroutine, which touches the page only while this is MainPage.
	/// </summary>
	private PageType currentPageType;
	
	/// <summary>
	/// Mission and level passed to level menus and game pages; the setters store them and
	/// changePage reads them.
	/// </summary>
	private int missionNumberToLoad = 1;
	private int levelNumberToLoad;
	/// <summary>
	/// Highest level that NextLevel may load before it falls back to the about page.
	/// </summary>
	private int maxLevelNumber;
	
	public SRSpaceZoo ()
	{
	}
	
	public void Start()
	{
		instance = this;
		
		FutileParams fparams = new FutileParams(true, true, true, true);
        //list your landscape resolution levels in order from highest to lowest
        fparams.AddResolutionLevel(1280.0f, 2.0f, 1.0f, string.Empty); 
        fparams.origin = new Vector2(0.5f, 0.5f); //center the resolution

        Futile.instance.Init(fparams);

        Futile.instance.camera.depth = 2;
        Futile.instance.camera.clearFlags = CameraClearFlags.SolidColor;
        Futile.instance.camera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 1.0f); //opaque black
		
		Futile.atlasManager.LoadAtlas("Images/obnetix_spritesheet");
		Futile.atlasManager.LoadImage("Images/obnetix-background");
		
		Futile.atlasManager.LoadFont("smash_font", "smash_font", "Images/smash_font", 0, 0);
		
		FSoundManager.PlayMusic("obnetix-song-buvuno", 1f);
		
		// Defaults are written before preferenceStatistics is read below, so on first launch that
		// key is true and the stats message is sent instead of the version check.
		setInitialPreferences();
		SRConstants.setSoundAndMusicVolume();
		
		if (SRPlayerSaveData.getPreferenceBool("preferenceStatistics"))
		{
			sendStatsMessage();
		}
		else
		{
			sendVersionCheckMessage();
		}
		
		changePage(PageType.MainPage);
	}
	
	public void setLevelNumber(int levelNumber)
	{
		levelNumberToLoad = levelNumber;
	}
	
	public void setMaxLevelNumber(int newMaxLevelNumber)
	{
		maxLevelNumber = newMaxLevelNumber;
	}
	
	public int getMaxLevelNumber()
	{
		return maxLevelNumber;
	}
	
	public void setMissionNumber(int missionNumber)
	{
		missionNumberToLoad = missionNumber;
	}
	
	public void changePage(PageType pageType)
	{
		Page newPage = null;
		
		if (pageType == PageType.MainPage)
		{
			newPage = new SRMainMenu();
		}
		else if (pageType == PageType.AboutPage)
		{
			newPage = new SRAboutPage();
		}
		else if (pageType == PageType.SettingsPage)
		{
			newPage = new SRSettingsPage();
		}
		else if (pageType == PageType.LevelPage)
		{
			newPage = new SRLevelMenu(missionNumberToLoad, false);
		}
		else if (pageType == PageType.ReturnToLevelPage)
		{
			newPage = new SRLevelMenu(missionNumberToLoad, true);
		}
		else if (pageType == PageType.NextLevel)
		{
			// Example: with maxLevelNumber 5, level 5 becomes 6, exceeds the maximum, resets to 0
			// and shows the about page; level 4 becomes 5 and loads.
			levelNumberToLoad++;
			
			if (levelNumberToLoad > maxLevelNumber)
			{
				levelNumberToLoad = 0;
				
				newPage = new SRAboutPage();
			}
			else
			{
				newPage = new SRSpaceZooGame(missionNumberToLoad, levelNumberToLoad, false);
				SRStatsTracker.Instance.gameState = 3;
			}
		}
		else if (pageType == PageType.GamePage)
		{
			newPage = new SRSpaceZooGame(missionNumberToLoad, levelNumberToLoad, false);
			SRStatsTracker.Instance.gameState = 1;
		}
		else if (pageType == PageType.RestartGamePage)
		{
			newPage = new SRSpaceZooGame(missionNumberToLoad, levelNumberToLoad, true);
			SRStatsTracker.Instance.gameState = 2;
		}
		
		// An unmatched page type leaves newPage null, so the current page stays.
		if (newPage != null)
		{
			if (currentPage != null)
			{
				Futile.stage.RemoveChild(currentPage);
			}
			
			currentPage = newPage;
			currentPageType = pageType;
			
			// The old page is removed first, and the new page is on the stage before its Start
			// runs.
			Futile.stage.AddChild(currentPage);
			
			currentPage.Start();
		}
	}
	
	private void setInitialPreferences()
	{
		// Each default is written only when its key is missing, so saved choices survive.
		if (!SRPlayerSaveData.preferenceExists("preferenceScreenshake"))
		{
			SRPlayerSaveData.setPreferenceBool("preferenceScreenshake", true);
		}
		
		if (!SRPlayerSaveData.preferenceExists("preferenceStatistics"))
		{
			SRPlayerSaveData.setPreferenceBool("preferenceStatistics", true);
		}
		
		if (!SRPlayerSaveData.preferenceExists("preferenceRelativeControls"))
		{
			SRPlayerSaveData.setPreferenceBool("preferenceRelativeControls", true);
		}
		
		if (!SRPlayerSaveData.preferenceExists("preferenceMusicVolume"))
		{
			SRPlayerSaveData.setPreferenceInt("preferenceMusicVolume", 5);
		}
		
		if (!SRPlayerSaveData.preferenceExists("preferenceSoundVolume"))
		{
			SRPlayerSaveData.setPreferenceInt("preferenceSoundVolume", 6);
		}
		
		if (!SRPlayerSaveData.preferenceExists("preferencePlayerName"))
		{
			SRPlayerSaveData.setPreferenceString("preferencePlayerName", getRandomPlayerName());
		}
	}
	
	private string getRandomPlayerName()
	{
		SRMarkovChainNames nameGenerator = new SRMarkovChainNames(2, 5);
		
		return nameGenerator.getRandomName();
	}
	
	public void sendStatsMessage()
	{	
		string url = SRStatsTracker.Instance.getStatURL();
		if (url == null)
			return;
		
		WWW www = new WWW(url);
		
		StartCoroutine(WaitForStatsWebRequest(www));
	}
	
	public void sendVersionCheckMessage()
	{
		string url = SRStatsTracker.Instance.getVersionCheckURL();
		
		WWW www = new WWW(url);
		
		StartCoroutine(WaitForStatsWebRequest(www));
	}
	
	private IEnumerator WaitForStatsWebRequest(WWW www)
    {
        // Yielding the request suspends the coroutine until the download ends.
        yield return www;
		
        if (www.error == null)
        {
			// The cast below relies on MainPage always mapping to SRMainMenu in changePage.
			if (currentPageType == PageType.MainPage)
			{
				// Expects at least three colon-separated fields: "x:2:info" gives version 2, which
				// differs from 1, so "info" goes to the update button; int.Parse throws if the
				// second field is not an integer.
				string[] responseChunks = www.text.Split(new char[] {':'});
				
				if (responseChunks.Length >= 3)
				{
					int versionCurrent = int.Parse(responseChunks[1]);
					
					if (versionCurrent != 1)
					{
						SRMainMenu mainMenu = (SRMainMenu)currentPage;
						mainMenu.showUpdateClientButton(responseChunks[2]);
					}
				}
			}
        }
        else
        {
			Debug.Log("WWW Error: " + www.error);
        }
    }
}
