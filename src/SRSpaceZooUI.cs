/*
 * Builds and runs the on-screen HUD stage for one zoo level. It reads the level's time limit and
 * display name from an XML config, gives itself its own UI layer and camera, and lays out the
 * health and time meters, the target-animal box, score and zone labels, a weapon picker, and
 * hidden victory and failure panels. The constructor's order matters: the config is read before
 * the HUD is built so the label and timer use the loaded values, and the weapon buttons exist
 * before selectWeaponNumber(2) recolours them. Each frame, Update advances the HUD only while the
 * dialog and input chooser are hidden and gameOver is false. The owning game drives the end state
 * through setPlayerVictory, setPlayerFailure, setPlayerScore and showDetailedScore, and every
 * end-panel button calls parent.exitGame before switching page.
 */
using System;
using UnityEngine;

public class SRSpaceZooUI : FStage
{
    /// <summary>
    /// Owning game, told to exit before any end-panel button changes page.
    /// </summary>
    private SRSpaceZooGame parent;
    /// <summary>
    /// Read every HUD frame for hack defense, health, destroyed state and collected animals; also
    /// receives the weapon choice and the self-destruct or timeout damage.
    /// </summary>
    private Player player;

    private int missionNumber;
    private int levelNumber;

    /// <summary>
    /// Set from outside; once true, Update stops calling updateHUD, so the meters, tween and
    /// self-destruct visibility freeze where they are.
    /// </summary>
    public bool gameOver;
    /// <summary>
    /// Starts true and is cleared by the first Update that gets past the dialog and chooser gate;
    /// nothing in this class sets it back to true.
    /// </summary>
    public bool dialogShowing = true;

    private FSprite timeMeter;
    /// <summary>
    /// Scaled seconds spent so far; updateHUD divides real time by the player's hack defense (and
    /// doubles it once timerStarted), so it can run slower or faster than the clock.
    /// </summary>
    private float timeElapsed = 0.0f;
    /// <summary>
    /// Level time budget, 30 unless the config supplies a "time" attribute, which readMissionConfig
    /// raises to at least 15.
    /// </summary>
    private float zooTotalHackTime = 30.0f;
    /// <summary>
    /// When true, updateHUD drains the timer at twice the normal rate.
    /// </summary>
    public bool timerStarted = false;

    private FSprite hpMeter;

    /// <summary>
    /// Shown in the bottom-right label when the config has no matching level with both "location"
    /// and "name".
    /// </summary>
    private String zooName = "Unknown Zoo";

    private FSprite targetAnimalSprite;
    private FSprite targetAnimalSpriteBackground;
    /// <summary>
    /// Point 32 units right of and 32 below the animal's resting centre; the first phase of
    /// tweenAnimal moves the sprite toward it.
    /// </summary>
    private Vector2 targetAnimalShakePosition;
    private FSprite animalArrow;
    /// <summary>
    /// Hidden until updateHUD sees the target animal collected.
    /// </summary>
    private FSprite animalExit;

    private FContainer victoryUI;
    private FContainer failureUI;
    private FLabel scoreLabel;
    /// <summary>
    /// Used as the sprite element name for the target animal and passed to the input chooser.
    /// </summary>
    private String targetAnimalType = String.Empty;

    public DialogPopup dialogPopup;
    private InputChooserHud inputChooser;

    private string zooNameOverride = null;

    /// <summary>
    /// Set from outside; when false and the target animal is not yet collected, the box and arrow
    /// turn red and the self-destruct button is offered.
    /// </summary>
    public bool isWinnable = true;

    /// <summary>
    /// Index into player.collectedAnimalList that updateHUD checks, and passed to the dialog popup.
    /// </summary>
    private int targetAnimalID;
    /// <summary>
    /// Accumulated by tweenAnimal and never reset here, so the grow-waggle-return animation plays
    /// once per HUD instance, then keeps the sprite parked in its box.
    /// </summary>
    private float targetAnimalShakeTimer = 0.0f;

    private FButton selfDestructButton;




    public SRSpaceZooUI(SRSpaceZooGame parentRef, Player playerRef, int missionToLoad, int levelToLoad, String animalType, int animalID) : base("uiStage")
    {
        shouldSortByZ = true;

        this.parent = parentRef;
        this.player = playerRef;

        this.missionNumber = missionToLoad;
        this.levelNumber = levelToLoad;

        this.targetAnimalType = animalType;
        this.targetAnimalID = animalID;

        // Must run before setupUserInterface so the zone label is built with the loaded zooName,
        // and before the stats tracker is given the time budget below.
        this.readMissionConfig(missionToLoad, levelToLoad);

        this.setupUIStageAndCamera();

        //------> SETUP THE UNIT STATS HUD
        this.setupUserInterface();

        // Creates the five weapon buttons that selectWeaponNumber recolours at the end of the
        // constructor.
        this.showWeaponSelectUI();

        //------> SETUP THE DIALOG BECAUSE IT USES THE UI FOR LATER
        this.setupDialog();

        //------> SETUP THE INPUT CHOOSER
        this.setupInputChooser();

        // Both end panels are built now but stay invisible until setPlayerVictory or
        // setPlayerFailure is called.
        setupSuccessInterface();
        setupFailureInterface();

        // Hands the stats tracker the final, already clamped time budget.
        SRStatsTracker.Instance.totalTime = zooTotalHackTime;

        // Starts the player on fire type 2 and highlights the matching button.
        this.selectWeaponNumber(2);

        // Registers Update with Futile so it is called each frame.
        this.ListenForUpdate(this.Update);
    }

    /// <summary>
    /// Finds the root node's &lt;mission&gt; child whose "num" equals missionToLoad, then its
    /// &lt;level&gt; child whose "num" equals levelToLoad, and copies that level's time and name
    /// into the fields. When nothing matches, the defaults (30 seconds, "Unknown Zoo") stay. When
    /// several nodes match, the last one read wins. A "num" that is not an integer makes int.Parse
    /// throw.
    /// </summary>
    private void readMissionConfig(int missionToLoad, int levelToLoad)
    {
        //------> GRAB THE UI STAGE CONFIG
        TextAsset missionConfigData = Resources.Load("Config/obnetix-config", typeof(TextAsset)) as TextAsset;
        if (!missionConfigData)
        {
            Debug.Log("DialogPopup: Couldn't load the xml data from: Config/obnetix-config");
        }

        string xmlString = missionConfigData.ToString();
        // The text is copied into a string first so the TextAsset can be released straight away.
        Resources.UnloadAsset(missionConfigData);

        //------> SPIN UP THE XML READER
        XMLReader aReader = new XMLReader();

        //------> READ IN THE XML
        XMLNode xml = aReader.read(xmlString);

        //------> GET THE ROOT NODE OF THE XML. THE ACTUAL DATA IS UNDER HERE
        XMLNode rootNode = xml.children[0];

        //------> FOR EACH MISSION TRY TO FIND THE CORRESPONDING NODE
        foreach (XMLNode missionNode in rootNode.children)
        {

            //------> WE HAVE THE CORRECT MISSION, CONTINUE
            if (missionNode.tagName == "mission" && missionNode.attributes.ContainsKey("num") && int.Parse(missionNode.attributes["num"]) == missionToLoad)
            {
                foreach (XMLNode levelNode in missionNode.children)
                {
                    if (levelNode.tagName == "level" && levelNode.attributes.ContainsKey("num") && int.Parse(levelNode.attributes["num"]) == levelToLoad)
                    {

                        if (levelNode.attributes.ContainsKey("time"))
                        {
                            // Example: time="45" gives 45 seconds; time="10" becomes 15 after the
                            // clamp below.
                            zooTotalHackTime = float.Parse(levelNode.attributes["time"]);
                            if (zooTotalHackTime < 15)
                            {
                                zooTotalHackTime = 15;
                            }
                        }

                        if (levelNode.attributes.ContainsKey("location") && levelNode.attributes.ContainsKey("name"))
                        {
                            // Example: location "Mars" and name "Cage 1" become "Mars : Cage 1";
                            // if either attribute is missing, the default name stays.
                            zooName = levelNode.attributes["location"] + " : " + levelNode.attributes["name"];
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// Puts this stage on layer 5 and gives it a dedicated camera, so the HUD is drawn on top of
    /// the game view without clearing it.
    /// </summary>
    private void setupUIStageAndCamera()
    {
        base.layer = 5;
        this.shouldSortByZ = true;

        //------> BECAUSE THIS IS A FSTAGE YOU HAVE TO ADD THIS TO THE LAST FUTILE.ADDSTAGE() IN THE INTERFACE
        Futile.AddStage(this);

        //------> CREATE A NEW CAMERA FOR THE UI STAGE
        Camera cam = Futile.instance.CreateNewCamera("UI Cam");
        // Sits at the stage's own x and y, 10 units toward the viewer, looking at the stage.
        cam.transform.position = new Vector3(base.x, base.y, -10);
        cam.backgroundColor = new Color(0, 0, 0, 0);
        // Clearing only depth, with a fully transparent background, leaves whatever lower-depth
        // cameras drew visible behind the HUD.
        cam.clearFlags = CameraClearFlags.Depth;

        //------> ASSIGN THE LAYER FOR THE CAMERA TO RENDER
        cam.cullingMask = 32;

        // With the culling mask 32 set above (bit 5, matching layer 5), this camera draws only the
        // HUD layer, and depth 3 makes it render after cameras with lower depth.
        cam.depth = 3;

    }

    /// <summary>
    /// Builds the static HUD. The screen origin is its centre, so corners are reached with plus or
    /// minus halfWidth and halfHeight, and the meters and animal box are placed as offsets from the
    /// top-left HUD background.
    /// </summary>
    private void setupUserInterface()
    {
        FSprite gameLogo = new FSprite("obnetix-gamelogo");
        gameLogo.SetAnchor(0.0f, 0.0f);
        gameLogo.x = -Futile.screen.halfWidth;
        gameLogo.y = -Futile.screen.halfHeight;
        gameLogo.sortZ = 14;
        gameLogo.scale = 0.5f;
        this.AddChild(gameLogo);

        FSprite hudBackground = new FSprite("obnetix-hud");
        hudBackground.SetAnchor(0.0f, 1.0f);
        hudBackground.x = -Futile.screen.halfWidth;
        hudBackground.y = Futile.screen.halfHeight;
        hudBackground.sortZ = 1;
        this.AddChild(hudBackground);

        //------> CREATE THE HP METER
        this.hpMeter = new FSprite("obnetix-hud-unit");
        this.hpMeter.SetAnchor(0.0f, 1.0f);
        this.hpMeter.x = hudBackground.x + 32;
        this.hpMeter.y = hudBackground.y - 6;
        this.hpMeter.scaleY = 2.0f;
        // 10.8 is the full bar length; updateHUD scales both meters between 0 and this value.
        this.hpMeter.scaleX = 10.8f;
        this.hpMeter.color = Color.green;
        this.hpMeter.sortZ = 2;
        this.AddChild(this.hpMeter);

        //------> CREATE THE TIME METER
        timeMeter = new FSprite("obnetix-hud-unit");
        timeMeter.SetAnchor(0.0f, 1.0f);
        timeMeter.x = hudBackground.x + 32;
        // Same as the HP bar, 28 units lower.
        timeMeter.y = hudBackground.y - 34;
        timeMeter.scaleY = 2.0f;
        timeMeter.scaleX = 10.8f;
        timeMeter.color = Color.green;
        timeMeter.sortZ = 2;
        this.AddChild(timeMeter);

        //------> CREATE THE ANIMAL METER
        targetAnimalSpriteBackground = new FSprite("obnetix-hud-animal-unit");
        targetAnimalSpriteBackground.SetAnchor(0.0f, 1.0f);
        targetAnimalSpriteBackground.x = hudBackground.x + 8;
        targetAnimalSpriteBackground.y = hudBackground.y - 62;
        targetAnimalSpriteBackground.color = Color.gray;
        targetAnimalSpriteBackground.sortZ = 4;
        this.AddChild(targetAnimalSpriteBackground);

        // Centred in its box; tweenAnimal later moves it out and back to this same centre.
        targetAnimalSprite = new FSprite(this.targetAnimalType);
        targetAnimalSprite.SetAnchor(0.5f, 0.5f);
        targetAnimalSprite.x = targetAnimalSpriteBackground.x + 0.5f * targetAnimalSpriteBackground.width;
        targetAnimalSprite.y = targetAnimalSpriteBackground.y - (0.5f * targetAnimalSpriteBackground.height);
        // The tween target, 32 units to the right and 32 units down from the resting centre.
        targetAnimalShakePosition = new Vector2(targetAnimalSprite.x + 32, targetAnimalSprite.y-32);
        targetAnimalSprite.sortZ = 12;
        this.AddChild(targetAnimalSprite);

        animalArrow = new FSprite("obnetix-hud-animal-arrow");
        animalArrow.SetAnchor(0.5f, 0.5f);
        // Starts red at 270 degrees; updateHUD turns it green and rotates it to 90 once the target
        // animal is collected.
        animalArrow.rotation = 270;
        animalArrow.x = targetAnimalSpriteBackground.x + (animalArrow.width*2);
        animalArrow.y = targetAnimalSpriteBackground.y-(targetAnimalSprite.height*0.5f);
        animalArrow.color = Color.red;
        animalArrow.sortZ = 5;
        this.AddChild(animalArrow);

        animalExit = new FSprite("obnetix-tile-20");
        animalExit.SetAnchor(0.5f, 0.5f);
        // One sprite width plus 6 units to the right of the arrow, on the same row.
        animalExit.x = animalArrow.x + (animalExit.width) + 6;
        animalExit.y = animalArrow.y;
        animalExit.isVisible = false;
        animalExit.sortZ = 6;
        this.AddChild(animalExit);

        //------> CREATE THE SYSTEM NAME
        FLabel systemLabel = new FLabel("smash_font", zooName);

        // Replaces the config name only when an override string has been set.
        if (zooNameOverride != null)
            systemLabel.text = zooNameOverride;

        systemLabel.sortZ = 13;
        systemLabel.x = Futile.screen.halfWidth - 1;
        systemLabel.y = -Futile.screen.halfHeight + 1;
        // Anchored at its bottom-right corner, 1 unit inside the screen's bottom-right.
        systemLabel.SetAnchor(1, 0);
        this.AddChild(systemLabel);


        this.scoreLabel = new FLabel("smash_font", "Score: 0");
        this.scoreLabel.sortZ = 13;
        this.scoreLabel.x = Futile.screen.halfWidth - 1;
        this.scoreLabel.y = Futile.screen.halfHeight - 1;
        // Anchored at its top-right corner, 1 unit inside the screen's top-right; setPlayerScore
        // replaces the text.
        this.scoreLabel.SetAnchor(1, 1);
        this.AddChild(this.scoreLabel);

        this.selfDestructButton = new FButton("obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-pickup");
        this.selfDestructButton.SetAnchor(0.0f, 0.5f);
        // Starts 3 units past the arrow's right edge; anchor x 0 makes the button grow rightward
        // from there.
        this.selfDestructButton.x = animalArrow.x + animalArrow.width*0.5f + 3;
        this.selfDestructButton.y = animalArrow.y;
        this.selfDestructButton.SetColors(Color.gray, Color.red, Color.red);
        this.selfDestructButton.SignalRelease += this.HandleSelfDestructButtonRelease;
        // updateHUD shows it only when the level is unwinnable, the target is uncollected and the
        // player is not destroyed.
        this.selfDestructButton.isVisible = false;
        this.selfDestructButton.AddLabel("smash_font", ">>Self Destruct<<", Color.white);
        this.selfDestructButton.label.y += 1;
        this.selfDestructButton.sortZ = 11;
        this.AddChild(this.selfDestructButton);

    }

    /// <summary>
    /// The dialog starts visible with the highest sortZ (15), and Update holds the HUD still until
    /// it is hidden.
    /// </summary>
    private void setupDialog()
    {
        this.dialogPopup = new DialogPopup(this.missionNumber, this.levelNumber, this.targetAnimalID);
        this.dialogPopup.sortZ = 15;
        this.dialogPopup.SetPosition(0,-16);
        this.dialogPopup.isVisible = true;
        this.AddChild(this.dialogPopup);
    }

    /// <summary>
    /// Update also waits for this chooser to be hidden before the timer starts draining.
    /// </summary>
    private void setupInputChooser()
    {
        this.inputChooser = new InputChooserHud(this.targetAnimalType);
        this.inputChooser.sortZ = 14;
        this.inputChooser.SetPosition(0,-16);
        this.AddChild(this.inputChooser);
    }

    /// <summary>
    /// The three button factories differ only in logo, release handler, sortZ and hover text; each
    /// returns an unattached button that the caller adds to a panel.
    /// </summary>
    private SRHoverButton getRestartButton(float buttonX, float buttonY)
    {
        SRHoverButton restartLevelButton = new SRHoverButton
            ("obnetix-level-button-med",
            "obnetix-level-button-med",
            "obnetix-level-button-med",
            "obnetix-pickup",
            "obnetix-level-text-slim");
        restartLevelButton.x = buttonX;
        restartLevelButton.y = buttonY;
        restartLevelButton.shouldSortByZ = true;
        restartLevelButton.SetColors(Color.white, Color.green, Color.gray);
        restartLevelButton.SignalRelease += HandleRestartButtonRelease;
        restartLevelButton.sortZ = 8;
        restartLevelButton.AddHoverLabel("smash_font", "Restart Level", Color.white);
        
        //------> create actual logo
        FSprite restartLevelButtonLogo = new FSprite("obnetix-level-button-restart");
        // With the button sorting its children by Z, sortZ -1 orders the logo before children with
        // a higher sortZ.
        restartLevelButtonLogo.sortZ = -1;
        restartLevelButton.AddChild(restartLevelButtonLogo);

        return restartLevelButton;
    }

    private SRHoverButton getNextLevelButton(float buttonX, float buttonY)
    {
        SRHoverButton nextLevelButton = new SRHoverButton
            ("obnetix-level-button-med",
            "obnetix-level-button-med",
            "obnetix-level-button-med",
            "obnetix-pickup",
            "obnetix-level-text-slim");
        nextLevelButton.x = buttonX;
        nextLevelButton.y = buttonY;
        nextLevelButton.shouldSortByZ = true;
        nextLevelButton.SetColors(Color.white, Color.green, Color.gray);
        nextLevelButton.SignalRelease += HandleNextLevelButtonRelease;
        nextLevelButton.sortZ = 9;
        nextLevelButton.AddHoverLabel("smash_font", "Play Next Level", Color.white);

        //------> create actual logo
        FSprite nextLevelButtonLogo = new FSprite("obnetix-level-button-next");
        nextLevelButtonLogo.sortZ = -1;
        nextLevelButton.AddChild(nextLevelButtonLogo);

        return nextLevelButton;
    }

    private SRHoverButton getLevelsButton(float buttonX, float buttonY)
    {
        SRHoverButton levelsButton = new SRHoverButton
            ("obnetix-level-button-med",
            "obnetix-level-button-med",
            "obnetix-level-button-med",
            "obnetix-pickup",
            "obnetix-level-text-slim");
        levelsButton.x = buttonX;
        levelsButton.y = buttonY;
        levelsButton.shouldSortByZ = true;
        levelsButton.SetColors(Color.white, Color.green, Color.gray);
        levelsButton.SignalRelease += HandleLevelButtonRelease;
        levelsButton.sortZ = 10;
        levelsButton.AddHoverLabel("smash_font", "Select Level", Color.white);

        //------> create actual logo
        FSprite levelsButtonLogo = new FSprite("obnetix-level-button-levels");
        levelsButtonLogo.sortZ = -1;
        levelsButton.AddChild(levelsButtonLogo);

        return levelsButton;
    }

    /// <summary>
    /// Victory panel: a container shifted down 8 units, holding a half-transparent green backdrop,
    /// a large title, and the Select Level, Next and Restart buttons at x -64, 0 and 64, each 24
    /// units above the backdrop's bottom edge.
    /// </summary>
    private void setupSuccessInterface()
    {
        //------> THE CONTAINER FOR THE VICTORY UI
        this.victoryUI = new FContainer();
        this.victoryUI.shouldSortByZ = true;
        this.victoryUI.isVisible = false;
        this.victoryUI.y = -8;
        this.AddChild(this.victoryUI);

        //------> BACKGROUND
        FSprite victoryBackground = new FSprite("obnetix-level-scores-background");
        victoryBackground.sortZ = 1;
        victoryBackground.color = new Color(0.42745098f, 0.66666667f, 0.16862746f, 0.5f); // background opacity fifty percent
        victoryUI.AddChild(victoryBackground);


        //------> FILL IN THE LABEL
        FLabel victoryLabel = new FLabel("smash_font", "SUCCESS");
        victoryLabel.sortZ = 13;
        victoryLabel.scale = 4.0f;
        victoryLabel.x = 0;
        // Anchored at its top centre, so the title hangs from 1 unit below the backdrop's top
        // edge.
        victoryLabel.y = (victoryBackground.height / 2.0f) - 1;
        victoryLabel.SetAnchor(0.5f, 1);
        victoryUI.AddChild(victoryLabel);

        //------> ADD THE RESTART BUTTON
        SRHoverButton restartLevelButton = getRestartButton(64,-victoryBackground.height/2 + 24);
        victoryUI.AddChild(restartLevelButton);

        //------> ADD THE NEXT LEVEL BUTTON
        SRHoverButton nextLevelButton = getNextLevelButton(0,-victoryBackground.height/2 + 24);
        victoryUI.AddChild(nextLevelButton);

        //------> ADD THE LEVELS BUTTON
        SRHoverButton levelsButton = getLevelsButton(-64,-victoryBackground.height/2 + 24);
        victoryUI.AddChild(levelsButton);
    }

    /// <summary>
    /// Failure panel built like the victory panel, with a red backdrop and a message; a Next button
    /// is offered only if the next level is already unlocked in saved preferences.
    /// </summary>
    private void setupFailureInterface()
    {
        //------> THE CONTAINER
        this.failureUI = new FContainer();
        this.failureUI.shouldSortByZ = true;
        this.failureUI.isVisible = false;
        this.failureUI.y = -8;
        this.AddChild(this.failureUI);

        //------> BACKGROUND
        FSprite failureBackground = new FSprite("obnetix-level-scores-background");
        failureBackground.sortZ = 1;
        failureBackground.color = new Color(0.81568627f, 0.2745098f, 0.28235294f, 0.5f); // background opacity fifty percent
        failureUI.AddChild(failureBackground);

        //------> LABEL
        FLabel failureLabel = new FLabel("smash_font", "FAILURE");
        failureLabel.sortZ = 13;
        failureLabel.scale = 4.0f;
        failureLabel.x = 0;
        failureLabel.y = (failureBackground.height / 2.0f) - 1;
        failureLabel.SetAnchor(0.5f, 1);
        failureUI.AddChild(failureLabel);

        //------> MESSAGE
        FLabel failMessage = new FLabel("smash_font", "I, the good Dr. Spacezoo, am not pleased.\n\nSaving animals does not mean blowing them\nand yourself up.\n\nPlease be more carful next time. The\npoor space animals are so very hungry\nand desparately need your help.");
        failMessage.sortZ = 13;
        failMessage.scale = 1.5f;
        // Left-aligned 8 units inside the backdrop's left edge and 64 units below its top.
        failMessage.x = -failureBackground.width/2 + 8;
        failMessage.y = (failureBackground.height / 2.0f) - 64;
        failMessage.SetAnchor(0, 1);
        failureUI.AddChild(failMessage);

        //------> CREATE THE RESTART BUTTON
        bool nextLevelUnlocked = false;
        
        // The key is the prefix followed by the mission, a colon and the next level number; for
        // mission 2, level 3 it is "preferenceMissionLevelUnlocked2:4". The key must exist and its
        // bool must be true.
        if (SRPlayerSaveData.preferenceExists("preferenceMissionLevelUnlocked" + missionNumber + ":" + (levelNumber+1)) &&
            SRPlayerSaveData.getPreferenceBool("preferenceMissionLevelUnlocked" + missionNumber + ":" + (levelNumber+1)))
        {
            nextLevelUnlocked = true;
        }

        if (nextLevelUnlocked == true)
        {
            // Three buttons spaced 64 apart when Next is available.
            SRHoverButton restartLevelButton = getRestartButton(64, -failureBackground.height / 2 + 24);
            failureUI.AddChild(restartLevelButton);
            
            SRHoverButton nextLevelButton = getNextLevelButton(0, -failureBackground.height / 2 + 24);
            failureUI.AddChild(nextLevelButton);
            
            SRHoverButton levelsButton = getLevelsButton(-64, -failureBackground.height / 2 + 24);
            failureUI.AddChild(levelsButton);
        }
        else
        {
            // Without Next, the two remaining buttons are spread to x 48 and -48 so they stay
            // centred.
            SRHoverButton restartLevelButton = getRestartButton(48, -failureBackground.height / 2 + 24);
            failureUI.AddChild(restartLevelButton);

            SRHoverButton levelsButton = getLevelsButton(-48, -failureBackground.height / 2 + 24);
            failureUI.AddChild(levelsButton);
        }
    }

    /// <summary>
    /// Each end-panel handler tears the game down through the parent first and only then asks the
    /// app to change page.
    /// </summary>
    private void HandleRestartButtonRelease(FButton button)
    {
        this.parent.exitGame();
        SRSpaceZoo.instance.changePage(PageType.RestartGamePage);
    }

    private void HandleLevelButtonRelease(FButton button)
    {
        this.parent.exitGame();

        SRSpaceZoo.instance.changePage(PageType.ReturnToLevelPage);
    }

    private void HandleNextLevelButtonRelease(FButton button)
    {
        this.parent.exitGame();

        SRSpaceZoo.instance.changePage(PageType.NextLevel);
    }

    /// <summary>
    /// Hides the button, then applies 10,000,000 damage to the player's health.
    /// </summary>
    private void HandleSelfDestructButtonRelease(FButton button)
    {
        this.selfDestructButton.isVisible = false;
        this.player.healthComponent.ApplyDamage(10000000);
    }

    public void setPlayerVictory()
    {
        this.victoryUI.isVisible = true;
        this.failureUI.isVisible = false;
    }

    /// <summary>
    /// Also empties the HP bar immediately rather than waiting for the next HUD update.
    /// </summary>
    public void setPlayerFailure()
    {
        this.victoryUI.isVisible = false;
        this.failureUI.isVisible = true;

        this.hpMeter.scaleX = 0.0f;
    }

    /// <summary>
    /// Negative scores are drawn red and any other score white; the colour is reset on every call.
    /// </summary>
    public void setPlayerScore(int newScore)
    {
        scoreLabel.text = "Score: " + newScore;

        if (newScore < 0)
            scoreLabel.color = Color.red;
        else
            scoreLabel.color = Color.white;
    }

    /// <summary>
    /// Per-frame hook. The HUD, timer and tween advance only when both overlays are hidden and the
    /// game is not over, so the timer does not drain while the intro dialog or input chooser is
    /// open.
    /// </summary>
    public void Update()
    {
        if (!dialogPopup.isVisible && !inputChooser.isVisible && !gameOver)
        {
            dialogShowing = false;
            this.updateHUD();
        }
    }

    /// <summary>
    /// Three timed phases driven by targetAnimalShakeTimer. Up to 1 s: move 0.5 units per frame
    /// toward the shake point and grow 0.042 per frame, capped at 3 (from scale 1, the 48th frame
    /// reaches 3.016, and the next frame sets exactly 3). From 1 to 1.5 s: random waggle. After
    /// that: reset rotation, move back toward the box centre and shrink back to 1.
    /// </summary>
    void tweenAnimal()
    {
        targetAnimalShakeTimer += Time.deltaTime;

        //------> MOVE UP AND BECOME LARGER
        if (targetAnimalShakeTimer < 1.0f)
        {
            // The step is per frame, not per second: at 60 frames per second, the sprite covers
            // about 30 of the roughly 45 units to the shake point before this phase ends.
            Vector2 newPosition = Vector2.MoveTowards(new Vector2(targetAnimalSprite.x, targetAnimalSprite.y), targetAnimalShakePosition, 0.5f);
            targetAnimalSprite.x = newPosition.x;
            targetAnimalSprite.y = newPosition.y;

            if (targetAnimalSprite.scale < 3.0f)
            {
                targetAnimalSprite.scale += 0.042f;
            }
            else
                targetAnimalSprite.scale = 3.0f;
        }
        //------> WAGGLE TIME
        else if (targetAnimalShakeTimer < 1.5f)
        {
            float rotateAmount = UnityEngine.Random.Range(0.0f, 10.0f);

            // Above 5 degrees the random step is negated, so the rotation jitters around 5 degrees
            // instead of accumulating.
            if (targetAnimalSprite.rotation > 5.0f)
            {
                rotateAmount = -rotateAmount;
            }

            targetAnimalSprite.rotation += rotateAmount;
        }
        //------> RETURN TO THE BOX
        else if (targetAnimalShakeTimer >= 1.5f)
        {
            targetAnimalSprite.rotation = 0.0f;
            // Target is the box centre, the same point the sprite was first placed at in
            // setupUserInterface.
            Vector2 newPosition = Vector2.MoveTowards(new Vector2(targetAnimalSprite.x, targetAnimalSprite.y), new Vector2(targetAnimalSpriteBackground.x + (0.5f * targetAnimalSpriteBackground.width), targetAnimalSpriteBackground.y - (0.5f * targetAnimalSpriteBackground.height)), 0.5f);
            targetAnimalSprite.x = newPosition.x;
            targetAnimalSprite.y = newPosition.y;

            if (targetAnimalSprite.scale > 1.0f)
            {
                targetAnimalSprite.scale -= 0.042f;
            }
            else
                targetAnimalSprite.scale = 1.0f;
        }
        
    }

    /// <summary>
    /// Advances the timer, redraws both meters, updates the target-animal indicators, then steps
    /// the tween.
    /// </summary>
    private void updateHUD()
    {
        if (timerStarted == false)
        {
            // Higher hack defense slows the drain: with defense 2, one real second adds 0.5 to
            // timeElapsed.
            timeElapsed += Time.deltaTime / player.powerupHackDefense;
        }
        else
        {
            timeElapsed += (2.0f * Time.deltaTime) / player.powerupHackDefense;
        }

        // Bar length is proportional to time left: with a 30 s budget and 15 s elapsed, 10.8 × 0.5
        // = 5.4.
        this.timeMeter.scaleX = 10.8f * ((this.zooTotalHackTime - this.timeElapsed) / this.zooTotalHackTime);

        if (timeMeter.scaleX < 0)
        {
            timeMeter.scaleX = 0;
            // Applied on every HUD frame while the time is spent, not just once.
            this.player.healthComponent.ApplyDamage(1000);
        }
        else if (timeMeter.scaleX > 10.8f)
        {
            timeMeter.scaleX = 10.8f;
        }

        // Thresholds are bar units out of 10.8: below 2 (under about 18.5% left, about 5.6 s of a
        // 30 s budget) turns yellow, below 1 (under about 9.3%) turns red.
        if (timeMeter.scaleX < 1)
        {
            timeMeter.color = Color.red;
        }
        else if (timeMeter.scaleX < 2)
        {
            timeMeter.color = Color.yellow;
        }
        else
        {
            timeMeter.color = Color.green;
        }

        // The percentage is used as a fraction, where 1 fills the bar.
        this.hpMeter.scaleX = 10.8f * player.healthComponent.getHitPointsPercentage();

        // A destroyed player shows an empty bar; a living one keeps at least a 0.01 sliver, even
        // at near-zero health.
        if (this.player.destroyed == true)
        {
            this.hpMeter.scaleX = 0;
        }
        else if (this.hpMeter.scaleX < 0.01f)
        {
            this.hpMeter.scaleX = 0.01f;
        }
        else if (this.hpMeter.scaleX > 10.8f)
        {
            this.hpMeter.scaleX = 10.8f;
        }

        // Same colour thresholds as the time bar.
        if (this.hpMeter.scaleX < 1)
        {
            this.hpMeter.color = Color.red;
        }
        else if (this.hpMeter.scaleX < 2)
        {
            this.hpMeter.color = Color.yellow;
        }
        else
        {
            this.hpMeter.color = Color.green;
        }


        // A count of at least 1 at the target's index marks the target as collected: the box and
        // arrow turn green, the arrow flips to 90 degrees, and the exit tile appears.
        if (player.collectedAnimalList[this.targetAnimalID] >= 1)
        {
            targetAnimalSpriteBackground.color = Color.green;
            animalArrow.color = Color.green;
            animalArrow.rotation = 90;
            animalExit.isVisible = true;
        }
        else
        {
            if (isWinnable == false)
            {
                targetAnimalSpriteBackground.color = Color.red;
                animalArrow.color = Color.red;

                // The button stays visible while the player lives and is hidden once the player is
                // destroyed.
                if (this.player.destroyed == false)
                {
                    this.selfDestructButton.isVisible = true;
                }
                else
                {
                    this.selfDestructButton.isVisible = false;
                }
            }
        }

        // Runs on every HUD frame; once its timer passes 1.5 s, it only holds the sprite in its
        // box.
        tweenAnimal();

    }

    /// <summary>
    /// Not clamped, so it goes negative once the budget is spent.
    /// </summary>
    public float getTimeRemaining()
    {
        return zooTotalHackTime - this.timeElapsed;
    }

    public float getTimePercentageRemaining()
    {
        // Example: a 30 s budget with 12 s elapsed gives 60.
        return ((zooTotalHackTime - this.timeElapsed)/zooTotalHackTime) * 100.0f;
    }

    /// <summary>
    /// Set on the first showDetailedScore call, so later calls add nothing and the rows are never
    /// duplicated.
    /// </summary>
    private bool finalScoreShowing = false;
    /// <summary>
    /// Adds six score rows to the victory panel, starting at y 58 and 26 units apart (58, 32, 6,
    /// -20, -46, -72). Labels are right-aligned at x 70 and values at x 190. finalScore and
    /// timeBonus are shown as given; the other values are computed here: saved ×100, starved ×-100,
    /// euthanized ×-25 and enemies ×250. Negative values are drawn red, except the time bonus.
    /// </summary>
    public void showDetailedScore(int finalScore,
                                  int timeBonus,
                                  int animalsCollected,
                                  int animalsStarved,
                                  int animalsDestroyed,
                                  int enemiesDestroyed)
    {
        if (this.finalScoreShowing == false)
        {
            this.finalScoreShowing = true;

            int allLabelX = 70;
            // 70 + 128 - 8 = 190, the right edge of the value column.
            int allScoreX = allLabelX + 128 - 8;
            int yPosition = 58;
            int yCounter = 0;
            int yIncrement = 26;

            //------> DISPLAY FINAL SCORE
            FLabel finalScoreLabel = new FLabel("smash_font", "Final Score:");
            finalScoreLabel.scale = 2.0f;
            finalScoreLabel.sortZ = 10;
            finalScoreLabel.x = allLabelX;
            finalScoreLabel.y = yPosition;
            finalScoreLabel.SetAnchor(1, 0);
            this.victoryUI.AddChild(finalScoreLabel);

            FLabel finalScoreValue = new FLabel("smash_font", finalScore.ToString());
            finalScoreValue.scale = 2.0f;
            finalScoreValue.sortZ = 10;
            finalScoreValue.x = allScoreX;
            finalScoreValue.y = yPosition;
            finalScoreValue.SetAnchor(1, 0);
            if (finalScore < 0)
                finalScoreValue.color = Color.red;
            this.victoryUI.AddChild(finalScoreValue);

            yCounter++;

            //------> DISPLAY TIME BONUS
            FLabel timeBonusLabel = new FLabel("smash_font", "Time Bonus:");
            timeBonusLabel.scale = 2.0f;
            timeBonusLabel.sortZ = 10;
            timeBonusLabel.x = allLabelX;
            timeBonusLabel.y = yPosition - (yCounter * yIncrement);
            timeBonusLabel.SetAnchor(1, 0);
            this.victoryUI.AddChild(timeBonusLabel);

            FLabel timeBonusValue = new FLabel("smash_font", timeBonus.ToString());
            timeBonusValue.scale = 2.0f;
            timeBonusValue.sortZ = 10;
            timeBonusValue.x = allScoreX;
            timeBonusValue.y = yPosition - (yCounter * yIncrement);
            timeBonusValue.SetAnchor(1, 0);
            this.victoryUI.AddChild(timeBonusValue);

            yCounter++;

            //------> DISPLAY ANIMALS COLLECTED
            FLabel animalsCollectedLabel = new FLabel("smash_font", animalsCollected.ToString() + " Animals Saved:");
            // A count of exactly 1 switches the row to the singular wording; 0 keeps the plural.
            if (animalsCollected == 1)
                animalsCollectedLabel.text = "1 Animal Saved:";

            animalsCollectedLabel.scale = 2.0f;
            animalsCollectedLabel.sortZ = 10;
            animalsCollectedLabel.x = allLabelX;
            animalsCollectedLabel.y = yPosition - (yCounter * yIncrement);
            animalsCollectedLabel.SetAnchor(1, 0);
            this.victoryUI.AddChild(animalsCollectedLabel);

            FLabel animalsCollectedValue = new FLabel("smash_font", (100 * animalsCollected).ToString());
            animalsCollectedValue.scale = 2.0f;
            animalsCollectedValue.sortZ = 10;
            animalsCollectedValue.x = allScoreX;
            animalsCollectedValue.y = yPosition - (yCounter * yIncrement);
            animalsCollectedValue.SetAnchor(1, 0);
            this.victoryUI.AddChild(animalsCollectedValue);

            yCounter++;

            //------> DISPLAY ANIMALS STARVED
            FLabel animalsStarvedLabel = new FLabel("smash_font", animalsStarved.ToString() + " Animals Starved:");
            if (animalsStarved == 1)
                animalsStarvedLabel.text = "1 Animal Starved:";

            animalsStarvedLabel.scale = 2.0f;
            animalsStarvedLabel.sortZ = 10;
            animalsStarvedLabel.x = allLabelX;
            animalsStarvedLabel.y = yPosition - (yCounter * yIncrement);
            animalsStarvedLabel.SetAnchor(1, 0);
            this.victoryUI.AddChild(animalsStarvedLabel);

            FLabel animalsStarvedValue = new FLabel("smash_font", (-100 * animalsStarved).ToString());
            animalsStarvedValue.scale = 2.0f;
            animalsStarvedValue.sortZ = 10;
            animalsStarvedValue.x = allScoreX;
            animalsStarvedValue.y = yPosition - (yCounter * yIncrement);
            animalsStarvedValue.SetAnchor(1, 0);
            // True whenever at least one animal starved, so any penalty shows in red.
            if (-100 * animalsStarved < 0)
                animalsStarvedValue.color = Color.red;
            this.victoryUI.AddChild(animalsStarvedValue);

            yCounter++;

            //------> DISPLAY ANIMALS DESTROYED
            FLabel animalsDestroyedLabel = new FLabel("smash_font", animalsDestroyed.ToString() + " Animals Euthanized:");
            if (animalsDestroyed == 1)
                animalsDestroyedLabel.text = "1 Animal Euthanized:";

            animalsDestroyedLabel.scale = 2.0f;
            animalsDestroyedLabel.sortZ = 10;
            animalsDestroyedLabel.x = allLabelX;
            animalsDestroyedLabel.y = yPosition - (yCounter * yIncrement);
            animalsDestroyedLabel.SetAnchor(1, 0);
            this.victoryUI.AddChild(animalsDestroyedLabel);

            FLabel animalsDestroyedValue = new FLabel("smash_font", (-25 * animalsDestroyed).ToString());
            animalsDestroyedValue.scale = 2.0f;
            animalsDestroyedValue.sortZ = 10;
            animalsDestroyedValue.x = allScoreX;
            animalsDestroyedValue.y = yPosition - (yCounter * yIncrement);
            animalsDestroyedValue.SetAnchor(1, 0);
            if (-25 * animalsDestroyed < 0)
                animalsDestroyedValue.color = Color.red;
            this.victoryUI.AddChild(animalsDestroyedValue);

            yCounter++;

            //------> DISPLAY ENEMIES DESTROYED
            FLabel enemiesDestroyedLabel = new FLabel("smash_font", enemiesDestroyed.ToString() + " Enemies Destroyed:");
            if (enemiesDestroyed == 1)
                enemiesDestroyedLabel.text = "1 Enemy Destroyed:";

            enemiesDestroyedLabel.scale = 2.0f;
            enemiesDestroyedLabel.sortZ = 10;
            enemiesDestroyedLabel.x = allLabelX;
            enemiesDestroyedLabel.y = yPosition - (yCounter * yIncrement);
            enemiesDestroyedLabel.SetAnchor(1, 0);
            this.victoryUI.AddChild(enemiesDestroyedLabel);

            FLabel enemiesDestroyedValue = new FLabel("smash_font", (250 * enemiesDestroyed).ToString());
            enemiesDestroyedValue.scale = 2.0f;
            enemiesDestroyedValue.sortZ = 10;
            enemiesDestroyedValue.x = allScoreX;
            enemiesDestroyedValue.y = yPosition - (yCounter * yIncrement);
            enemiesDestroyedValue.SetAnchor(1, 0);
            this.victoryUI.AddChild(enemiesDestroyedValue);

            yCounter++;
        }
    }

    

    /// <summary>
    /// Each weapon button carries its number as a hidden label, and that text is parsed to pick the
    /// weapon; a button without a label is ignored.
    /// </summary>
    private void HandleWeaponSelectButtonRelease(FButton button)
    {
        //------> SET THE CURRENT UNIT TO THE CORRESPONDING SELECT
        if (button.label != null)
        {
            this.selectWeaponNumber(int.Parse(button.label.text));
        }
    }

    /// <summary>
    /// Greys all five buttons, then sets the player's fire type to the same number and whitens the
    /// matching button. A number outside 1 to 5 leaves every button grey and the player's fire type
    /// unchanged.
    /// </summary>
    public void selectWeaponNumber(int weaponNumber)
    {
        weaponNormalButton.SetColors(Color.gray, Color.green, Color.gray);
        weaponNormalHomingButton.SetColors(Color.gray, Color.green, Color.gray);
        weaponCircleButton.SetColors(Color.gray, Color.green, Color.gray);
        weaponCircleHomingButton.SetColors(Color.gray, Color.green, Color.gray);
        weaponDrunkHomingButton.SetColors(Color.gray, Color.green, Color.gray);

        if (weaponNumber == 1)
        {
            player.setFireType(1);
            weaponNormalButton.SetColors(Color.white, Color.green, Color.gray);
        }
        else if (weaponNumber == 2)
        {
            player.setFireType(2);
            weaponNormalHomingButton.SetColors(Color.white, Color.green, Color.gray);
        }
        else if (weaponNumber == 3)
        {
            player.setFireType(3);
            weaponCircleButton.SetColors(Color.white, Color.green, Color.gray);
        }
        else if (weaponNumber == 4)
        {
            player.setFireType(4);
            weaponCircleHomingButton.SetColors(Color.white, Color.green, Color.gray);
        }
        else if (weaponNumber == 5)
        {
            player.setFireType(5);
            weaponDrunkHomingButton.SetColors(Color.white, Color.green, Color.gray);
        }


    }

    private SRHoverButton weaponNormalButton;
    private SRHoverButton weaponNormalHomingButton;
   
    private SRHoverButton weaponCircleButton;
    private SRHoverButton weaponCircleHomingButton;

    private SRHoverButton weaponDrunkHomingButton;

    /// <summary>
    /// Stacks the five weapon buttons 20 units apart, 10 units in from the screen's left edge. The
    /// first sits at y = 5 × 20 × 0.5 = 50, so the buttons fall at 50, 30, 10, -10 and -30. Each
    /// holds a hidden number label that the release handler reads and a hover label with its name
    /// and base rate.
    /// </summary>
    private void showWeaponSelectUI()
    {
        //------> WEAPONS
        float startX = -Futile.screen.halfWidth + 10.0f;
        float yScale = 20.0f;
        float yOriginal = ((5 * yScale) * 0.5f);
        float yDistance = 0;

        this.weaponNormalButton = new SRHoverButton("obnetix-weapon-select-normal", "obnetix-weapon-select-normal", "obnetix-weapon-select-normal", "obnetix-pickup","obnetix-level-text");
        this.weaponNormalButton.x = startX;
        this.weaponNormalButton.y = yOriginal;
        this.weaponNormalButton.shouldSortByZ = true;
        this.weaponNormalButton.SetColors(Color.gray, Color.green, Color.gray);
        this.weaponNormalButton.SignalRelease += this.HandleWeaponSelectButtonRelease;
        this.weaponNormalButton.sortZ = 8;
        this.weaponNormalButton.AddLabel("smash_font", "1", Color.white); 
        // Kept but hidden, because HandleWeaponSelectButtonRelease parses this text to choose the
        // weapon.
        this.weaponNormalButton.label.isVisible = false;
        // The rate is a float literal joined into the text, so it reads "Base Rate: 0.15/s".
        this.weaponNormalButton.AddHoverLabel("smash_font", "1: Normal\nBase Rate: " + 0.15f + "/s", Color.white);
        this.AddChild(this.weaponNormalButton);

        yDistance++;

        this.weaponNormalHomingButton = new SRHoverButton("obnetix-weapon-select-normal-homing", "obnetix-weapon-select-normal-homing", "obnetix-weapon-select-normal-homing", "obnetix-pickup", "obnetix-level-text");
        this.weaponNormalHomingButton.x = startX;
        this.weaponNormalHomingButton.y = yOriginal - (yDistance * yScale);
        this.weaponNormalHomingButton.shouldSortByZ = true;
        this.weaponNormalHomingButton.SetColors(Color.gray, Color.green, Color.gray);
        this.weaponNormalHomingButton.SignalRelease += this.HandleWeaponSelectButtonRelease;
        this.weaponNormalHomingButton.sortZ = 8;
        this.weaponNormalHomingButton.AddLabel("smash_font", "2", Color.white); 
        this.weaponNormalHomingButton.label.isVisible = false;
        this.weaponNormalHomingButton.AddHoverLabel("smash_font", "2: Homing\nBase Rate: " + 0.2f + "/s", Color.white);
        this.AddChild(this.weaponNormalHomingButton);

        yDistance++;

        
        this.weaponCircleButton = new SRHoverButton("obnetix-weapon-select-circle", "obnetix-weapon-select-circle", "obnetix-weapon-select-circle", "obnetix-pickup", "obnetix-level-text");
        this.weaponCircleButton.x = startX;
        this.weaponCircleButton.y = yOriginal - (yDistance*yScale);
        this.weaponCircleButton.shouldSortByZ = true;
        this.weaponCircleButton.SetColors(Color.gray, Color.green, Color.gray);
        this.weaponCircleButton.SignalRelease += this.HandleWeaponSelectButtonRelease;
        this.weaponCircleButton.sortZ = 8;
        this.weaponCircleButton.AddLabel("smash_font", "3", Color.white);
        this.weaponCircleButton.label.isVisible = false;
        this.weaponCircleButton.AddHoverLabel("smash_font", "3: Circle\nBase Rate: " + 0.25f + "/s", Color.white);
        this.AddChild(this.weaponCircleButton);

        yDistance++;
        
        this.weaponCircleHomingButton = new SRHoverButton("obnetix-weapon-select-circle-homing", "obnetix-weapon-select-circle-homing", "obnetix-weapon-select-circle-homing", "obnetix-pickup", "obnetix-level-text");
        this.weaponCircleHomingButton.x = startX;
        this.weaponCircleHomingButton.y = yOriginal - (yDistance * yScale);
        this.weaponCircleHomingButton.shouldSortByZ = true;
        this.weaponCircleHomingButton.SetColors(Color.gray, Color.green, Color.gray);
        this.weaponCircleHomingButton.SignalRelease += this.HandleWeaponSelectButtonRelease;
        this.weaponCircleHomingButton.sortZ = 8;
        this.weaponCircleHomingButton.AddLabel("smash_font", "4", Color.white); 
        this.weaponCircleHomingButton.label.isVisible = false;
        this.weaponCircleHomingButton.AddHoverLabel("smash_font", "4: Circle Homing\nBase Rate: " + 0.3f + "/s", Color.white);
 
        this.AddChild(this.weaponCircleHomingButton);

        yDistance++;

        
        this.weaponDrunkHomingButton = new SRHoverButton("obnetix-weapon-select-drunk-homing", "obnetix-weapon-select-drunk-homing", "obnetix-weapon-select-drunk-homing", "obnetix-pickup", "obnetix-level-text");
        this.weaponDrunkHomingButton.x = startX;
        this.weaponDrunkHomingButton.y = yOriginal - (yDistance * yScale);
        this.weaponDrunkHomingButton.shouldSortByZ = true;
        this.weaponDrunkHomingButton.SetColors(Color.gray, Color.green, Color.gray);
        this.weaponDrunkHomingButton.SignalRelease += this.HandleWeaponSelectButtonRelease;
        this.weaponDrunkHomingButton.sortZ = 8;
        this.weaponDrunkHomingButton.AddLabel("smash_font", "5", Color.white); 
        this.weaponDrunkHomingButton.label.isVisible = false;
        this.weaponDrunkHomingButton.AddHoverLabel("smash_font", "5: Drunk Homing\nBase Rate: " + 0.35f + "/s", Color.white);
        this.AddChild(this.weaponDrunkHomingButton);
    }
}
