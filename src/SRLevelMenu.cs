/*
 * Builds the level-select screen for one mission. The constructor reads that mission's levels from
 * an XML resource into levelList, creating or reading a saved unlocked flag per level, and passes
 * a level count to the shared game instance. Start then adds the background and the mission
 * dialog. Through displayMissionData it also adds a hidden container holding buttons for unlocked
 * levels and a toolbar, which HandleUpdate shows once the dialog is no longer visible. Toolbar
 * buttons toggle three lazily created HUD panels, and a level button starts the game page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SRLevelMenu : Page
{
    #region Member Variables
    private FContainer levelContainer;
    private DialogPopup dialogPopup;
    private int missionNumber = 1;
    private string missionName = "Mission Name Not Configured";

    private bool hideDialog;
    private PowerupHud powerupHud;
    private ScoreHud scoreHud;
    private SettingsHud settingsHud;
    /// <summary>
    /// Filled by readMissionConfig in the constructor, so it is complete before Start builds the
    /// buttons; levels keep the order they have in the config.
    /// </summary>
    private List<SRLevelInfo> levelList = new List<SRLevelInfo>();
    #endregion



    #region SRLevelMenu
    public SRLevelMenu(int targetMissionNumber = 1, bool shouldHideDialog = false)
    {
        this.shouldSortByZ = true;
        missionNumber = targetMissionNumber;
        // When true, Start closes the mission dialog right after creating it.
        hideDialog = shouldHideDialog;
        // Runs before Start so missionName and levelList are ready when displayMissionData reads
        // them.
        readMissionConfig(missionNumber);
    }

    public override void Start()
    {
        FSprite menuBackground = new FSprite("obnetix-level-select");
        menuBackground.SetAnchor(0.5f, 0.5f);
        menuBackground.x = 0;
        menuBackground.y = 0;
        menuBackground.sortZ = 0;
        AddChild(menuBackground);

        dialogPopup = new DialogPopup(missionNumber, 0, -1);
        dialogPopup.sortZ = 3;
        dialogPopup.SetPosition(0, -16);
        dialogPopup.isVisible = true;
        AddChild(dialogPopup);

        if (hideDialog == true)
        {
            dialogPopup.closeDialog();
        }

        // Must run before ListenForUpdate below, because HandleUpdate dereferences levelContainer,
        // which only displayMissionData creates.
        displayMissionData(missionNumber, missionName);


        this.ListenForUpdate(this.HandleUpdate);
    }

    private void HandleMissionButtonRelease(FButton button)
    {
        SRSpaceZoo.instance.changePage(PageType.MainPage);
    }

    private void HandleSettingsButtonRelease(FButton button)
    {
        // The HUD is built on the first press at the top-left corner, 20 units below the top edge;
        // later presses only toggle its visibility.
        if (settingsHud == null)
        {
            settingsHud = new SettingsHud();
            settingsHud.x = -Futile.screen.halfWidth + (settingsHud.hudBackground.width * 0.5f);
            settingsHud.y = Futile.screen.halfHeight - (settingsHud.hudBackground.height * 0.5f) - 20;
            settingsHud.sortZ = 10;
            AddChild(settingsHud);
        }
        else if (settingsHud.isVisible == true)
        {
            settingsHud.isVisible = false;
        }
        else
        {
            settingsHud.isVisible = true;
        }

        // Toggling one HUD hides the other two, so at most one panel is shown; the score and
        // power-up handlers repeat this pattern.
        if (scoreHud != null)
        {
            scoreHud.isVisible = false;
        }

        if (powerupHud != null)
        {
            powerupHud.isVisible = false;
        }
    }

    private void HandleScoreButtonRelease(FButton button)
    {
        if (scoreHud == null)
        {
            // readMissionConfig calls setMaxLevelNumber for this mission in the constructor,
            // before this HUD can be created.
            scoreHud = new ScoreHud(missionNumber, SRSpaceZoo.instance.getMaxLevelNumber());
            scoreHud.x = -Futile.screen.halfWidth + (scoreHud.hudBackground.width * 0.5f);
            scoreHud.y = Futile.screen.halfHeight - (scoreHud.hudBackground.height * 0.5f) - 20;
            scoreHud.sortZ = 10;
            AddChild(scoreHud);
        }
        else if (scoreHud.isVisible == true)
        {
            scoreHud.isVisible = false;
        }
        else
        {
            scoreHud.isVisible = true;
        }

        if (settingsHud != null)
        {
            settingsHud.isVisible = false;
        }

        if (powerupHud != null)
        {
            powerupHud.isVisible = false;
        }
    }

    private void HandlePowerupStatsButtonRelease(FButton button)
    {
        if (powerupHud == null)
        {
            powerupHud = new PowerupHud();
            powerupHud.x = -Futile.screen.halfWidth + (powerupHud.hudBackground.width * 0.5f);
            powerupHud.y = Futile.screen.halfHeight - (powerupHud.hudBackground.height * 0.5f) - 20;
            powerupHud.sortZ = 10;
            AddChild(powerupHud);
        }
        else if (powerupHud.isVisible == true)
        {
            powerupHud.isVisible = false;
        }
        else
        {
            powerupHud.isVisible = true;
        }

        if (scoreHud != null)
        {
            scoreHud.isVisible = false;
        }

        if (settingsHud != null)
        {
            settingsHud.isVisible = false;
        }
    }



    private void HandleUpdate()
    {
        // Reveals the level buttons on the first frame the dialog is hidden; after that the check
        // does nothing, and nothing here hides the container again.
        if (levelContainer.isVisible == false && dialogPopup.isVisible == false)
        {
            levelContainer.isVisible = true;
        }
    }

    private void readMissionConfig(int targetMission)
    {
        TextAsset configData = (TextAsset)Resources.Load("Config/obnetix-config", typeof(TextAsset));

        if (!configData)
        {
            Debug.Log("DialogPopup: Couldn't load the xml data from: Config/obnetix-config");
        }


        string configDataString = configData.ToString();
        Resources.UnloadAsset(configData);
        XMLReader reader = new XMLReader();
        XMLNode config = reader.read(configDataString);
        // The first child of the parsed document is taken as the config element, whose children
        // are mission nodes.
        XMLNode configNode = config.children[0];
        // Ends as the num of the last accepted level in document order, which is the highest only
        // when levels are listed in ascending order.
        int maxLevelNumber = 0;


        foreach (XMLNode node in configNode.children)
        {
            // Attribute values are compared as strings, so num="01" would not match mission 1.
            // Levels of every matching mission node are appended.
            if (node.tagName == "mission" &&
                node.attributes.ContainsKey("num") &&
                node.attributes["num"] == targetMission.ToString())
            {
                if (node.attributes.ContainsKey("name"))
                {
                    missionName = node.attributes["name"];
                }

                foreach (XMLNode levelNode in node.children)
                {
                    if (levelNode.tagName == "level" &&
                        levelNode.attributes.ContainsKey("num") &&
                       int.Parse(levelNode.attributes["num"]) > 0)
                    {
                        SRLevelInfo newLevel = new SRLevelInfo();

                        if (levelNode.attributes.ContainsKey("num"))
                        {
                            newLevel.level = int.Parse(levelNode.attributes["num"]);
                            maxLevelNumber = newLevel.level;
                        }

                        if (levelNode.attributes.ContainsKey("name"))
                        {
                            newLevel.name = levelNode.attributes["name"];
                        }

                        if (levelNode.attributes.ContainsKey("location"))
                        {
                            newLevel.location = levelNode.attributes["location"];
                        }

                        if (levelNode.attributes.ContainsKey("x"))
                        {
                            // Config coordinates run from the top-left corner with y pointing
                            // down; these lines convert them to the screen's centered, y-up space.
                            // With a half-width of 240 and a half-height of 160, x=300 and y=50
                            // become 60 and 110.
                            newLevel.x = int.Parse(levelNode.attributes["x"]) - (int)Futile.screen.halfWidth;
                        }
                        
                        if (levelNode.attributes.ContainsKey("y"))
                        {
                            newLevel.y = -(int.Parse(levelNode.attributes["y"])) + (int)Futile.screen.halfHeight;
                        }

                        if (levelNode.attributes.ContainsKey("bonus"))
                        {
                            newLevel.bonusLevel = int.Parse(levelNode.attributes["bonus"]);
                        }

                        // Unlock state uses one preference key per mission and level, for example
                        // preferenceMissionLevelUnlocked2:3 for mission 2, level 3. The first time
                        // a level is seen, level 1 is stored as unlocked and every other level as
                        // locked; after that the saved value is used.
                        if (SRPlayerSaveData.preferenceExists("preferenceMissionLevelUnlocked" + targetMission + ":" + newLevel.level) == false)
                        {
                            if (newLevel.level == 1)
                            {
                                SRPlayerSaveData.setPreferenceBool("preferenceMissionLevelUnlocked" + targetMission + ":" + newLevel.level, true);
                                newLevel.unlocked = true;
                            }
                            else
                            {
                                SRPlayerSaveData.setPreferenceBool("preferenceMissionLevelUnlocked" + targetMission + ":" + newLevel.level, false);
                                newLevel.unlocked = false;
                            }
                        }
                        else
                        {
                            newLevel.unlocked = SRPlayerSaveData.getPreferenceBool("preferenceMissionLevelUnlocked" + targetMission + ":" + newLevel.level);
                        }

                        levelList.Add(newLevel);
                    }
                }
            }
        }

        // Also runs when no mission matches, and then the value passed is 0.
        SRSpaceZoo.instance.setMaxLevelNumber(maxLevelNumber);
    }

    private void displayMissionData(int targetMission, string missionName)
    {
        FLabel missionNameLabel = new FLabel("smash_font", missionName);
        missionNameLabel.sortZ = 1;
        missionNameLabel.scale = 2;
        // Anchored at its bottom-right corner, 2 units in from the screen's bottom-right.
        missionNameLabel.x = Futile.screen.halfWidth - 2;
        missionNameLabel.y = -Futile.screen.halfHeight + 2;
        missionNameLabel.SetAnchor(1, 0);
        AddChild(missionNameLabel);

        levelContainer = new FContainer();
        levelContainer.x = 0;
        levelContainer.y = 0;
        levelContainer.sortZ = 2;
        // Starts hidden, so the level buttons stay hidden until HandleUpdate finds the dialog
        // gone.
        levelContainer.isVisible = false;
        levelContainer.shouldSortByZ = true;
        AddChild(levelContainer);

        for (int i = 0; i < levelList.Count; i++)
        {
            SRLevelInfo level = levelList[i];

            // Locked levels get no button at all.
            if (level.unlocked == true)
            {
                SRHoverButton levelButton = new SRHoverButton(  "obnetix-level-button", 
                                                                "obnetix-level-button", 
                                                                "obnetix-level-button", 
                                                                "obnetix-select",
                                                                "obnetix-level-text");
                levelButton.sortZ = 2;
                levelButton.x = level.x;
                levelButton.y = level.y;
                // The button keeps its mission and level numbers, and HandleLevelButtonRelease
                // reads them back after the cast.
                levelButton.setMissionAndLevel(targetMission, level.level);

                // Only levels with a positive bonus attribute get a bonus target.
                if (level.bonusLevel > 0)
                {
                    levelButton.enableBonusLevelTrigger(level.bonusLevel);
                }

                levelButton.SetColors(Color.white, Color.green, Color.gray);
                levelButton.SignalRelease += HandleLevelButtonRelease;
                levelButton.AddLabel("smash_font", level.level.ToString(), Color.black);
                levelButton.label.y = 1;
                // The hover label shows the level name and location on two lines.
                levelButton.AddHoverLabel("smash_font", level.name + "\n" + level.location, Color.white);
                levelContainer.AddChild(levelButton);
            }
        }

        SRHoverButton returnButton = new SRHoverButton("obnetix-level-to-mission-button",
                                                                "obnetix-level-to-mission-button",
                                                                "obnetix-level-to-mission-button",
                                                                "obnetix-pickup",
                                                                "obnetix-level-text-slim");
        // The toolbar starts 10 units in from the top-left corner, and each following button sits
        // 20 units to the right of the one before. sortZ falls from 5 to 2 from left to right, so
        // in the z-sorted container an earlier button draws over the next one where they overlap.
        returnButton.x = -Futile.screen.halfWidth + 10;
        returnButton.y = Futile.screen.halfHeight - 10;
        returnButton.SetColors(Color.white, Color.green, Color.gray);
        returnButton.SignalRelease += HandleMissionButtonRelease;
        returnButton.sortZ = 5;
        returnButton.AddHoverLabel("smash_font", "Return to Title", Color.white);
        levelContainer.AddChild(returnButton);

        SRHoverButton statsButton = new SRHoverButton("obnetix-level-select-stats-button",
                                                                "obnetix-level-select-stats-button",
                                                                "obnetix-level-select-stats-button",
                                                                "obnetix-pickup",
                                                                "obnetix-level-text-slim");
        statsButton.x = returnButton.x + 20;
        statsButton.y = returnButton.y;
        statsButton.SetColors(Color.white, Color.green, Color.gray);
        statsButton.SignalRelease += HandlePowerupStatsButtonRelease;
        statsButton.sortZ = 4;
        statsButton.AddHoverLabel("smash_font", "Power-ups", Color.white);
        levelContainer.AddChild(statsButton);

        SRHoverButton scoresButton = new SRHoverButton("obnetix-level-scores-button",
                                                                "obnetix-level-scores-button",
                                                                "obnetix-level-scores-button",
                                                                "obnetix-pickup",
                                                                "obnetix-level-text-slim");
        scoresButton.x = statsButton.x + 20;
        scoresButton.y = statsButton.y;
        scoresButton.SetColors(Color.white, Color.green, Color.gray);
        scoresButton.SignalRelease += HandleScoreButtonRelease;
        scoresButton.sortZ = 3;
        scoresButton.AddHoverLabel("smash_font", "High-Scores", Color.white);
        levelContainer.AddChild(scoresButton);

        SRHoverButton settingsButton = new SRHoverButton("obnetix-level-settings-button",
                                                                "obnetix-level-settings-button",
                                                                "obnetix-level-settings-button",
                                                                "obnetix-pickup",
                                                                "obnetix-level-text-slim");
        settingsButton.x = scoresButton.x + 20;
        settingsButton.y = scoresButton.y;
        settingsButton.SetColors(Color.white, Color.green, Color.gray);
        settingsButton.SignalRelease += HandleSettingsButtonRelease;
        settingsButton.sortZ = 2;
        settingsButton.AddHoverLabel("smash_font", "Settings", Color.white);
        levelContainer.AddChild(settingsButton);
    }

    private void HandleLevelButtonRelease(FButton button)
    {
        // The cast holds because this handler is only attached to the SRHoverButtons created in
        // displayMissionData.
        SRHoverButton hoverButton = (SRHoverButton)button;
        SRSpaceZoo.instance.setMissionNumber(hoverButton.missionNumber);

        // Integer Random.Range leaves out its upper bound and returns 0 to 99. A level with a
        // bonus target therefore launches the bonus level on 0, 1 or 2, a 3% chance.
        if (hoverButton.bonusLevel > 0 && UnityEngine.Random.Range(0, 100) < 3)
        {
            SRSpaceZoo.instance.setLevelNumber(hoverButton.bonusLevel);
        }
        else
        {
            SRSpaceZoo.instance.setLevelNumber(hoverButton.levelNumber);
        }

        // Mission and level are stored on the shared instance before the page switch.
        SRSpaceZoo.instance.changePage(PageType.GamePage);
    }

    #endregion
}
