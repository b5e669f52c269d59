/*
 * Runs one playable level as a page. The constructor stores mission, level and dialog choice;
 * Start creates the physics world, bloom effect, collision rules and a background stage with its
 * own camera, loads the level map into z-sorted layers, builds the player and UI, and only then
 * registers Update. Each frame while no dialog shows, Update reads mouse or joystick input and
 * then either finishes the level once on victory or destruction, or steps the player, enemies,
 * animals and barriers. Hostility is one shared flag that spreads to all enemies and barriers, and
 * the per-frame counts feed both the score and the saved stats. exitGame tears down what Start
 * created.
 */
using System;
using UnityEngine;

public class SRSpaceZooGame : Page
{
	private int missionNumber;
	private int levelNumber;
	/// <summary>
	/// Start closes the opening dialog when this is true; changePage passes true only for a
	/// restart.
	/// </summary>
	private bool hideDialog;
	
	private FStage backgroundStage;
	/// <summary>
	/// Separate stage and camera that draw the background image underneath the main stage.
	/// </summary>
	private Camera bgCamera;
	
	public Player player;
	public SRTilemap tilemap;
	private FContainer objectLayer;
	
	private SRSpaceZooUI spaceZooUI;
	
	/// <summary>
	/// Latches true once any enemy is hostile or any animal is hurt and is never cleared here;
	/// while set, every enemy is forced hostile and every barrier is activated each frame.
	/// </summary>
	private bool enemiesAreHostile;
	/// <summary>
	/// Only mission 1 level 1 turns this on.
	/// </summary>
	private bool tutorialEnabled;
	private bool isPaused;
	
	/// <summary>
	/// Last screen position read by handleMouseInput; the camera update reuses it.
	/// </summary>
	private Vector2 mousePos;
	/// <summary>
	/// Smoothed right-stick target that the camera follows in joystick mode.
	/// </summary>
	private RollingAverageVector2 joystickPosition = new RollingAverageVector2(Vector2.zero, 60);
	private Vector2 tempJoystickPosition = Vector2.zero;
	
	/// <summary>
	/// Player controls are applied once, on the first frame with no dialog showing.
	/// </summary>
	public bool controlPreferenceCheckedBeforePlay;
	private bool useJoystick;
	
	/// <summary>
	/// Keeps the end-of-level save and stats upload to a single run; savePlayerStats and
	/// updateStatTracker both set it.
	/// </summary>
	private bool statsSaved;
	
	/// <summary>
	/// Recounted from zero on every playing frame, so these are totals, not increments; after the
	/// level ends they keep their last values.
	/// </summary>
	private int enemiesDestroyed;
	private int animalsDestroyed;
	private int animalsCollected;
	private int animalsStarved;
	
	private int playerScore;
	private int timeBonus;
	
	public SRSpaceZooGame (int missionToLoad, int levelToLoad, bool shouldHideDialog = false)
	{
		// Children draw by sortZ, which loadGame relies on: background 1, trim 2, object layer 10,
		// collision 13.
		shouldSortByZ = true;
		
		missionNumber = missionToLoad;
		levelNumber = levelToLoad;
		hideDialog = shouldHideDialog;
		
		if (missionNumber == 1 && levelNumber == 1)
		{
			tutorialEnabled = true;
		}
	}
	
	public override void Start()
	{
		FPWorld.Create(16f);
		
		// Culling mask 1 limits the main camera to layer 0, and clearing only depth lets the
		// background camera's image, drawn earlier at depth 1, show through.
		Futile.instance.camera.cullingMask = 1;	// this is LAYER_DEFAULT
        Futile.instance.camera.depth = 2;
        Futile.instance.camera.clearFlags = CameraClearFlags.Depth;
		
		setupShaders();
		setupCollisionLayers();
		
		Futile.stage.SetPosition(0, 0);
		
		setupBackgroundStage();
		
		// The map and player must exist before the stats, UI and music lines below read them.
		loadGame();
		
		SRStatsTracker.Instance.missionNumber = missionNumber;
		SRStatsTracker.Instance.levelNumber = levelNumber;
		SRStatsTracker.Instance.targetAnimal = tilemap.getAnimalIDForType(tilemap.targetAnimalType);
		
		spaceZooUI = new SRSpaceZooUI(this, player, missionNumber, levelNumber, 
			tilemap.targetAnimalType, tilemap.getAnimalIDForType(tilemap.targetAnimalType));
		
		if (hideDialog)
		{
			spaceZooUI.dialogPopup.closeDialog();
		}
	
		SRCamera.Instance.setTargets(Futile.stage, this);
		SRCamera.Instance.setInitialZoom(40000);
		
		playAnimalSong(tilemap.getAnimalIDForType(tilemap.targetAnimalType));
		
		useJoystick = SRPlayerSaveData.getPreferenceBool("preferenceUseJoystick");
		
		if (useJoystick)
		{
			player.useAbsolute = true;
		}
		
		// Registered last, so Update can assume tilemap, player and UI are set.
		ListenForUpdate(Update);
	}
	
	public void playRandomSong()
	{
		// Integer Random.Range leaves out the upper bound, so this yields 1 to 7 and 7 reaches the
		// last branch.
		int songNumber = UnityEngine.Random.Range(1,8);
		
		if (songNumber == 1)
		{
			FSoundManager.PlayMusic("obnetix-song-doece", 0.5f);
		}
		else if (songNumber == 2)
		{
			FSoundManager.PlayMusic("obnetix-song-buvuno", 1f);
		}
		else if (songNumber == 3)
		{
			FSoundManager.PlayMusic("obnetix-song-gupu-sofu", 1f);
		}
		else if (songNumber == 4)
		{
			FSoundManager.PlayMusic("obnetix-song-legami", 1f);
		}
		else if (songNumber == 5)
		{
			FSoundManager.PlayMusic("obnetix-song-livo-roga", 1f);
		}
		else if (songNumber == 6)
		{
			FSoundManager.PlayMusic("obnetix-song-livo-roga2", 1f);
		}
		else
		{
			FSoundManager.PlayMusic("obnetix-song-trisector", 1f);
		}
		
		SRConstants.setSoundAndMusicVolume();
	}
	
	public void playAnimalSong(int animalID)
	{
		// Animal IDs 0 to 5 each pick a track; any other ID plays the last one.
		if (animalID == 0)
		{
			FSoundManager.PlayMusic("obnetix-song-livo-roga", 1f);
		}
		else if (animalID == 1)
		{
			FSoundManager.PlayMusic("obnetix-song-buvuno", 1f);
		}
		else if (animalID == 2)
		{
			FSoundManager.PlayMusic("obnetix-song-trisector", 1f);
		}
		else if (animalID == 3)
		{
			FSoundManager.PlayMusic("obnetix-song-doece", 0.5f);
		}
		else if (animalID == 4)
		{
			FSoundManager.PlayMusic("obnetix-song-legami", 1f);
		}
		else if (animalID == 5)
		{
			FSoundManager.PlayMusic("obnetix-song-gupu-sofu", 1f);
		}
		else
		{
			FSoundManager.PlayMusic("obnetix-song-livo-roga2", 1f);
		}
		
		SRConstants.setSoundAndMusicVolume();
	}
	
	public void setupShaders()
	{
		// Added to the shared Futile camera on each Start; exitGame destroys it again.
		Bloom bloomShader = Futile.instance.camera.gameObject.AddComponent<Bloom>();
		bloomShader.lensFlareShader = Shader.Find("Hidden/LensFlareCreate");
		bloomShader.screenBlendShader = Shader.Find("Hidden/BlendForBloom");
		bloomShader.blurAndFlaresShader = Shader.Find("Hidden/BlurAndFlares");
		bloomShader.brightPassFilterShader = Shader.Find("Hidden/BrightPassFilter2");
		
		bloomShader.tweakMode = Bloom.TweakMode.Complex;
		bloomShader.screenBlendMode = Bloom.BloomScreenBlendMode.Add;
		bloomShader.hdr = Bloom.HDRBloomMode.On;
		
		bloomShader.bloomIntensity = 10;
		bloomShader.bloomThreshhold = 0.82f;
		bloomShader.bloomBlurIterations = 4;
		bloomShader.blurWidth = 3.5f;
		
		bloomShader.lensflareMode = Bloom.LensFlareStyle.Anamorphic;
		bloomShader.lensflareIntensity = 1f;
		bloomShader.lensflareThreshhold = 0f;
		bloomShader.hollyStretchWidth = 0.75f;
		bloomShader.hollywoodFlareBlurIterations = 1;
		
		bloomShader.lensFlareSaturation = 0.25f;
		bloomShader.flareColorA = new Color(0.35f, 0.49f, 0.81f, 1f);
	}
	
	public void exitGame()
	{
		SRCamera.Instance.resetCamera();
		
		// Objects are found by name, so these names must match the ones used when they are
		// created.
		UnityEngine.Object.Destroy(GameObject.Find("FPWorld Root"));
		UnityEngine.Object.Destroy(GameObject.Find("UI Cam"));
		UnityEngine.Object.Destroy(GameObject.Find("Background Cam"));
		
		Futile.RemoveStage(spaceZooUI);
		Futile.RemoveStage(backgroundStage);
		
		UnityEngine.Object.Destroy(Futile.instance.camera.gameObject.GetComponent<Bloom>());
	}
	
	private void setupBackgroundStage()
	{
		backgroundStage = new FStage("backgroundStage");
		
		// Layer 6 pairs with the background camera's culling mask 64, which is 1 << 6.
		backgroundStage.layer = 6; // this is LAYER_BG
		
		// The background sits far from the main stage, and its camera below is moved to the same x
		// and y, so it sees only this image.
		backgroundStage.x = -10000f; 
		backgroundStage.y = -10000f;
		Futile.AddStage(backgroundStage);
		
		FSprite bgImage = new FSprite("Images/obnetix-background");
		
		backgroundStage.AddChild(bgImage);
		
		bgCamera = Futile.instance.CreateNewCamera("Background Cam");
        bgCamera.transform.position = new Vector3(backgroundStage.x, backgroundStage.y, -10f);
        bgCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        bgCamera.cullingMask = 64; // this is LAYER_BG
        // Depth 1 renders before the main camera's depth 2.
        bgCamera.depth = 1;
        bgCamera.clearFlags = CameraClearFlags.SolidColor;
		bgCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
	}
	
	private void setupCollisionLayers()
	{
		// frag ignores
		for (int i = 0; i <= 18; i++)
		{
			// Layer 18 ignores every layer from 0 to 18, itself included.
			Physics.IgnoreLayerCollision(18, i);
		}
		
		// non-FO ignores
		for (int i = 0; i <= 7; i++)
		{
			// Layers 0 to 7 ignore all layers 0 to 18; Unity treats each pair symmetrically, so
			// each call covers both orders.
			for (int j = 0; j <= 18; j++)
			{
				Physics.IgnoreLayerCollision(i, j);
			}
		}
		
		// FO ignores
		Physics.IgnoreLayerCollision(8, 8);
		
		Physics.IgnoreLayerCollision(9, 9);
		Physics.IgnoreLayerCollision(9, 10);
		Physics.IgnoreLayerCollision(10, 10);
		
		Physics.IgnoreLayerCollision(10, 12);
		Physics.IgnoreLayerCollision(11, 12);
		Physics.IgnoreLayerCollision(15, 12);
		Physics.IgnoreLayerCollision(12, 12);
		Physics.IgnoreLayerCollision(12, 14);
		
		// frag-specific FO ignores
		Physics.IgnoreLayerCollision(16, 16);
		
		Physics.IgnoreLayerCollision(16, 9);
		Physics.IgnoreLayerCollision(16, 10);
		Physics.IgnoreLayerCollision(16, 14);
		Physics.IgnoreLayerCollision(16, 13);
		Physics.IgnoreLayerCollision(16, 8);
		Physics.IgnoreLayerCollision(16, 12);
		Physics.IgnoreLayerCollision(16, 11);
		
		Physics.IgnoreLayerCollision(17, 17);
		Physics.IgnoreLayerCollision(17, 16);
		Physics.IgnoreLayerCollision(17, 9);
		Physics.IgnoreLayerCollision(17, 10);
		Physics.IgnoreLayerCollision(17, 14);
		Physics.IgnoreLayerCollision(17, 13);
		Physics.IgnoreLayerCollision(17, 12);
		Physics.IgnoreLayerCollision(17, 11);
		Physics.IgnoreLayerCollision(17, 15);
	}
	
	private void Update()
	{
		// While a dialog shows, nothing runs, not even input or the camera.
		if (!spaceZooUI.dialogShowing)
		{
			if (!controlPreferenceCheckedBeforePlay)
			{
				player.setPlayerControls(tutorialEnabled);
				controlPreferenceCheckedBeforePlay = true;
			}

			if (useJoystick)
			{
				handleJoystickInput();
			}
			else
			{
				handleMouseInput();
			}
			
			// Victory is checked before destruction, so a destroyed but victorious player counts
			// as a win. Neither end branch steps the world, so the counts stay at their last
			// playing values.
			if (player.isVictory)
			{
				spaceZooUI.setPlayerVictory();
				updateScore();
				
				// savePlayerStats sets statsSaved itself, but updateStatTracker still runs here
				// because the check was already passed.
				if (!statsSaved)
				{
					savePlayerStats();
					updateStatTracker();
				}
				
				spaceZooUI.gameOver = true;
			}
			else if (player.destroyed)
			{
				spaceZooUI.setPlayerFailure();
				
				// A failure sends stats but never calls savePlayerStats, so it unlocks nothing and
				// records no best score.
				if (!statsSaved)
				{
					SRStatsTracker.Instance.addPosition(10f, player.x, player.y);
					updateStatTracker();
				}
				spaceZooUI.gameOver = true;
			}
			else if (!isPaused)
			{
				player.Update(Time.deltaTime);
				
				UpdateEnemies(Time.deltaTime);
				UpdateAnimals(Time.deltaTime);
				UpdateBarriers(Time.deltaTime);
				
				// The timer starts, and hostility is recorded, on the first frame the shared flag
				// is seen.
				if (enemiesAreHostile && !spaceZooUI.timerStarted)
				{
					spaceZooUI.timerStarted = true;
					SRStatsTracker.Instance.recordHostile(new Vector2(player.x, player.y), spaceZooUI.getTimeRemaining());
				}
				
				updateScore();

				SRStatsTracker.Instance.addPosition(Time.deltaTime, player.x, player.y);
			}
			
			if (useJoystick)
			{
				SRCamera.Instance.updateCamera(Time.deltaTime, new Vector2(Futile.stage.x, Futile.stage.y), joystickPosition.getAverage(), player.isVictory);
			}
			else
			{	
				SRCamera.Instance.updateCamera(Time.deltaTime, new Vector2(Futile.stage.x, Futile.stage.y), Camera.main.ScreenToWorldPoint(mousePos), 
					player.isVictory);
			}
		}
	}
	
	public void handleMouseInput()
	{
		if (!isPaused)
		{
			mousePos = Input.mousePosition;
			Vector3 mouseWorldPos = Futile.instance.camera.ScreenToWorldPoint(mousePos);
			
			player.faceFromVelocity(mouseWorldPos);
			
			// Holding Fire1 keeps the laser on; Fire2 is checked only when Fire1 is neither held
			// nor just released, and firing turns the laser off.
			if (Input.GetButtonDown("Fire1") || Input.GetButton("Fire1"))
			{
				player.laserBeamOn = true;
			}
			else if (Input.GetButtonUp("Fire1"))
			{
				player.laserBeamOn = false;
			}
			else if (Input.GetButtonDown("Fire2") || Input.GetButton("Fire2"))
			{
				player.fire();
				player.laserBeamOn = false;
			}
			
			if (Input.GetButton("LeftThruster"))
			{
				player.fireLeftThruster();
			}
			
			if (Input.GetButton("RightThruster"))
			{
				player.fireRightThruster();
			}
			
			if (Input.GetButton("ForwardThruster"))
			{
				player.fireForwardThruster();
			}
			
			if (Input.GetButton("RearThruster"))
			{
				player.fireRearThruster();
			}
			
			// The else-if chain selects at most one weapon per frame, the lowest number pressed.
			if (Input.GetKeyDown("1"))
			{
				player.setFireType(1);
				spaceZooUI.selectWeaponNumber(1);
				FSoundManager.PlaySound("obnetix-pickup", 0.25f);
			}
			else if (Input.GetKeyDown("2"))
			{
				player.setFireType(2);
				spaceZooUI.selectWeaponNumber(2);
				FSoundManager.PlaySound("obnetix-pickup", 0.25f);
			}
			else if (Input.GetKeyDown("3"))
			{
				player.setFireType(3);
				spaceZooUI.selectWeaponNumber(3);
				FSoundManager.PlaySound("obnetix-pickup", 0.25f);
			}
			else if (Input.GetKeyDown("4"))
			{
				player.setFireType(4);
				spaceZooUI.selectWeaponNumber(4);
				FSoundManager.PlaySound("obnetix-pickup", 0.25f);
			}
			else if (Input.GetKeyDown("5"))
			{
				player.setFireType(5);
				spaceZooUI.selectWeaponNumber(5);
				FSoundManager.PlaySound("obnetix-pickup", 0.25f);
			}
		}
	}
	
	public void handleJoystickInput()
	{
		// Nothing happens without a connected joystick.
		if (Input.GetJoystickNames().Length > 0)
		{
			if (Input.GetButtonDown("Fire1") || Input.GetButton("Fire1"))
			{
				player.laserBeamOn = true;
			}
			else if (Input.GetButtonUp("Fire1"))
			{
				player.laserBeamOn = false;
			}
			else if (Input.GetButtonDown("Fire2") || Input.GetButton("Fire2"))
			{
				player.fire();
				player.laserBeamOn = false;
			}
			
			float leftHorAxis = Input.GetAxis("LeftHorizontal");
			float leftVertAxis = Input.GetAxis("LeftVertical");

			// Only the sign of each left-stick axis matters; zero fires no thruster on that axis.
			if (leftHorAxis > 0)
			{
				player.fireRightThruster();
			}
			else if (leftHorAxis < 0)
			{
				player.fireLeftThruster();
			}
			
			if (leftVertAxis > 0)
			{
				player.fireForwardThruster();
			}
			else if (leftVertAxis < 0)
			{
				player.fireRearThruster();
			}

			float rawRightHorAxis = 0;
			float rawRightVertAxis = 0;
			// Right-stick axis names are chosen by the first joystick's name prefix.
			if (Input.GetJoystickNames()[0] != null && Input.GetJoystickNames()[0].StartsWith("Sony"))
			{
				rawRightHorAxis = Input.GetAxis("RightHorizontalPS3");
				rawRightVertAxis = Input.GetAxis("RightVerticalPS3");
			}
			else
			{
				rawRightHorAxis = Input.GetAxis("RightHorizontal");
				rawRightVertAxis = Input.GetAxis("RightVertical");
			}
			
			player.faceFromVelocity(new Vector3(rawRightHorAxis * 100, rawRightVertAxis * 100, 0));
			
			// Example: a full right deflection (1, 0) on a screen with halfWidth 640 adds (480,
			// 0); a centred stick adds nothing, so the camera keeps the last average.
			if (rawRightHorAxis != 0 || rawRightVertAxis != 0)
			{
				tempJoystickPosition.x = rawRightHorAxis * (Futile.screen.halfWidth * 0.75f);
				tempJoystickPosition.y = rawRightVertAxis * (Futile.screen.halfHeight * 0.75f);
				
				joystickPosition.add(tempJoystickPosition);
			}
		}
	}
	
	private string getMapForLevel()
	{
		// Mission 2 level 3 loads "Maps/mapM2L3".
		return "Maps/mapM" + missionNumber + "L" + levelNumber;
	}
	
	private void loadGame()
	{
		tilemap = new SRTilemap();
		
		tilemap.loadTMX(getMapForLevel());
		
		string layerName = null;
		
		// Only layers named Background, Trim or Collision are added; others are loaded but not
		// shown.
		for (int i = 0; i < tilemap.layerNames.Count; i++)
		{
			layerName = tilemap.layerNames[i];
			
			if (layerName == "Background")
			{
				SRTilemapLayer layer = tilemap.tilemapLayers[i];
				
				layer.sortZ = 1f;
				
				this.AddChild(layer);
			}
			
			if (layerName == "Trim")
			{
				SRTilemapLayer layer = tilemap.tilemapLayers[i];
				
				layer.sortZ = 2f;
				
				this.AddChild(layer);
			}
			else if (layerName == "Collision")
			{
				SRTilemapLayer layer = tilemap.tilemapLayers[i];
				
				layer.sortZ = 13f;
				
				this.AddChild(layer);
			}
		}
		
		objectLayer = tilemap.objectLayer;
		objectLayer.sortZ = 10f;
		
		this.AddChild(objectLayer);
		
		// Mission 1 gives 1.0 and mission 3 gives 1.5.
		float weaponSpeedMultiplier = 0.75f + (missionNumber * 0.25f);
		
		player = new Player(tilemap.objectLayer, tilemap.globalParticles, tilemap.playerSpawn, weaponSpeedMultiplier, tutorialEnabled);
		// Inside the object layer the player sorts at 8 and the particles at 16, so particles draw
		// above the player.
		player.sortZ = 8f;
		player.targetAnimalID = tilemap.getAnimalIDForType(tilemap.targetAnimalType);
		player.missionNumber = missionNumber;
		objectLayer.AddChild(player);
		
		tilemap.globalParticles.sortZ = 16f;
		
		objectLayer.AddChild(tilemap.globalParticles);
	}
	
	public void UpdateEnemies(float dt)
	{
		enemiesDestroyed = 0;
		
		Enemy currentEnemy = null;
		
		for (int i = 0; i < tilemap.enemyList.Count; i++)
		{
			currentEnemy = tilemap.enemyList[i];
			
			// Destroyed enemies are still counted and updated each frame.
			if (currentEnemy.destroyed)
			{
				enemiesDestroyed++;
			}
			
			// Once one enemy turns the flag on, later enemies in the list are made hostile this
			// frame and earlier ones on the next.
			if (enemiesAreHostile)
			{
				currentEnemy.isHostile = true;
			}
			else if (currentEnemy.isHostile)
			{
				enemiesAreHostile = true;
			}
			
			currentEnemy.Update(dt, (int)player.x, (int)player.y);
		}
	}
	
	public void UpdateAnimals(float dt)
	{
		animalsDestroyed = 0;
		animalsCollected = 0;
		animalsStarved = 0;
		
		Animal currentAnimal = null;
		
		bool isWinnable = false;
		
		for (int i = 0; i < tilemap.animalList.Count; i++)
		{
			currentAnimal = tilemap.animalList[i];
			currentAnimal.Update(dt, (int)player.x, (int)player.y);
			
			if (currentAnimal.isHurt)
			{
				enemiesAreHostile = true;
			}
			
			if (currentAnimal.animalType == tilemap.targetAnimalType && currentAnimal.isAlive)
			{
				isWinnable = true;
			}
			
			// Every animal lands in one bucket: destroyed and dead is destroyed, destroyed and
			// alive is collected, and any animal not yet destroyed counts as starved.
			if (currentAnimal.destroyed && !currentAnimal.isAlive)
			{
				animalsDestroyed++;
			}
			else if (currentAnimal.destroyed && currentAnimal.isAlive)
			{
				animalsCollected++;
			}
			else if (!currentAnimal.destroyed)
			{
				animalsStarved++;
			}
		}
		
		// Winnable turns false once no live animal of the target type remains; this method never
		// sets it back to true.
		if (!isWinnable)
		{
			spaceZooUI.isWinnable = false;
		}
	}
	
	public void UpdateBarriers(float dt)
	{
		Barrier currentBarrier = null;
		
		for (int i = 0; i < tilemap.barrierList.Count; i++)
		{
			currentBarrier = tilemap.barrierList[i];
			
			if (enemiesAreHostile)
			{
				currentBarrier.activateBarrier();
			}
		}
	}
	
	private void updateScore()
	{
		// Example: 3 collected, 1 destroyed animal, 0 starved, 2 enemies and 50.7% time give 300 -
		// 25 + 0 + 500 + 5000 = 5775. While playing, starved animals and time are left out.
		if (player.isVictory)
		{
			float timePercentRemaining = spaceZooUI.getTimePercentageRemaining();
			// The percentage runs from 0 to 100 and is cast before the multiplication, so each
			// whole percent left is worth 100 points: 92.25 gives 9200.
			timeBonus = (int)(timePercentRemaining) * 100;
			
			playerScore = (100 * animalsCollected) +
				(-25 * animalsDestroyed) +
				(-100 * animalsStarved) +
				(250 * enemiesDestroyed) +
				timeBonus;
			
			spaceZooUI.setPlayerScore(playerScore);
			spaceZooUI.showDetailedScore(playerScore, timeBonus, animalsCollected, animalsStarved, animalsDestroyed, enemiesDestroyed);
		}
		else
		{
			playerScore = (100 * animalsCollected) +
				(-25 * animalsDestroyed) +
				(250 * enemiesDestroyed);
			
			spaceZooUI.setPlayerScore(playerScore);
		}
	}
	
	private void savePlayerStats()
	{
		if (!statsSaved)
		{
			SRPlayerSaveData.addStatsValue("Score", playerScore);
			SRPlayerSaveData.addStatsValue("AnimalsCollected", animalsCollected);
			SRPlayerSaveData.addStatsValue("AnimalsDestroyed", animalsDestroyed);
			SRPlayerSaveData.addStatsValue("AnimalsStarved", animalsStarved);
			SRPlayerSaveData.addStatsValue("EnemiesDestroyed", enemiesDestroyed);
			
			SRPlayerSaveData.savePlayerData();
			
			// Mission 1 level 2 sets key "preferenceMissionLevelUnlocked1:3".
			SRPlayerSaveData.setPreferenceBool("preferenceMissionLevelUnlocked" + missionNumber + ":" + (levelNumber + 1), true);
			
			statsSaved = true;
			
			string levelPreferenceKey = "preferenceMissionLevelScoreM" + missionNumber + "L" + levelNumber;
			
			// The best score for the level is replaced only when beaten.
			if (playerScore > SRPlayerSaveData.getPreferenceInt(levelPreferenceKey))
			{
				SRPlayerSaveData.setPreferenceInt(levelPreferenceKey, playerScore);
			}
		}
	}
	
	private void updateStatTracker()
	{
		SRStatsTracker.Instance.victory = player.isVictory;
		
		SRStatsTracker.Instance.hitPoints = player.healthComponent.hitPoints;
		SRStatsTracker.Instance.remainingTime = spaceZooUI.getTimeRemaining();
		
		SRStatsTracker.Instance.powerupHaste = player.powerupHaste;
		SRStatsTracker.Instance.powerupDamage = player.powerupDamage;
		SRStatsTracker.Instance.powerupAcceleration = player.powerupAcceleration;
		SRStatsTracker.Instance.powerupHackDefense = player.powerupHackDefense;
		
		SRStatsTracker.Instance.damageReduction = player.healthComponent.damageReduction;
		SRStatsTracker.Instance.pickupRadius = player.objectCollectionComponent.getCollectorRadius();
		SRStatsTracker.Instance.debuffMovement = player.movementComponent.debuffMovement;
		
		// The tracker gets point contributions, not counts: 2 enemies become 500.
		SRStatsTracker.Instance.enemiesDestroyed = enemiesDestroyed * 250;
		SRStatsTracker.Instance.animalsDestroyed = animalsDestroyed * -25;
		SRStatsTracker.Instance.animalsCollected = animalsCollected * 100;
		SRStatsTracker.Instance.animalsStarved = animalsStarved * -100;
		
		SRStatsTracker.Instance.playerScore = playerScore;
		SRStatsTracker.Instance.timeBonus = timeBonus;
		
		// The stats message is sent here for both outcomes, then the tracker's clearStats runs.
		SRSpaceZoo.instance.sendStatsMessage();
		SRStatsTracker.Instance.clearStats();
		
		statsSaved = true;
	}
}
