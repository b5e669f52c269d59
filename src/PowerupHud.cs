/*
 * Builds a fixed panel that shows six saved powerup levels as horizontal meter bars and five saved
 * play statistics as lines of text. The constructor adds the background first. It then reads the
 * powerup values from save data, draws the meters, reads the statistics and draws the labels. Both
 * drawing methods place everything relative to the background's width and height, so the
 * background must exist before they run. Each meter is a green bar whose horizontal scale comes
 * from getMeterScale, framed by an overlay and paired with an invisible button that names it on
 * hover. Nothing is redrawn after construction.
 */
using UnityEngine;
using System;

public class PowerupHud : FContainer
{	
	// private variables
	public FSprite hudBackground;
	
	/// <summary>
	/// Counters filled by loadStats and printed once by showShipStats.
	/// </summary>
	private int statsScore = 0;
	private int statsAnimalsCollected = 0;
	private int statsAnimalsStarving = 0;
	private int statsAnimalsDestroyed = 0;
	private int statsEnemiesDestroyed = 0;
	/// <summary>
	/// Multipliers filled by loadPowerups; the constructor replaces these 1.0 defaults before any
	/// meter reads them.
	/// </summary>
	private float powerupHaste = 1.0f;
	private float powerupDamage = 1.0f;
	private float powerupAcceleration = 1.0f;
	private float powerupDamageReduction = 1.0f;
	private float powerupHackDefense = 1.0f;
	private float powerupPickupRadius = 1.0f;
	
	// constructor
	public PowerupHud()
	{
		// Children draw in sortZ order: background 1, meter bars 2, overlays 3, stat labels 10,
		// level buttons 100.
		shouldSortByZ = true;
		
		hudBackground = new FSprite("obnetix-powerup-hud");
		hudBackground.sortZ = 1.0f;
		AddChild(hudBackground);
		
		// load powerups from persistent data
		loadPowerups();
		// update the powerup display graphs
		updatePowerupGraphs();
		
		// Statistics load and draw after the meters; the labels sit in their own column and do not
		// depend on the meter values.
		loadStats();
		showShipStats();
	}
	
	private void loadPowerups()
	{
	    // Each field gets the saved value for its powerup type, cast to the int index the save
	    // data takes.
	    powerupHaste = SRPlayerSaveData.getPowerupValue((int)PowerupType.Haste);
	    powerupDamage = SRPlayerSaveData.getPowerupValue((int)PowerupType.Damage);
	    powerupAcceleration = SRPlayerSaveData.getPowerupValue((int)PowerupType.Acceleration);
	    // The damage reduction meter is fed from the physical defense type.
	    powerupDamageReduction = SRPlayerSaveData.getPowerupValue((int)PowerupType.PhysicalDefense);
	    powerupHackDefense = SRPlayerSaveData.getPowerupValue((int)PowerupType.HackDefense);
	    powerupPickupRadius = SRPlayerSaveData.getPowerupValue((int)PowerupType.PickupRadius);
	}
	
	private void loadStats()
	{
		// Each counter is fetched by a string key, so these keys must match the ones the values
		// are stored under.
		statsScore = SRPlayerSaveData.getStatsValue("Score");
		statsAnimalsCollected = SRPlayerSaveData.getStatsValue("AnimalsCollected");
		statsAnimalsStarving = SRPlayerSaveData.getStatsValue("AnimalsStarved");
		statsAnimalsDestroyed = SRPlayerSaveData.getStatsValue("AnimalsDestroyed");
		statsEnemiesDestroyed = SRPlayerSaveData.getStatsValue("EnemiesDestroyed");
	}
	
	/// <summary>
	/// Maps a value linearly from minValue..maxValue onto a bar scale of 0..5.4, with no clamping,
	/// so a value below the minimum gives a negative scale and one above the maximum runs past 5.4.
	/// Example: hack defense 2.0 over 1..3 gives (1/2)*5.4 = 2.7, half the bar; pickup radius 17
	/// over 8..26 gives (9/18)*5.4 = 2.7.
	/// </summary>
	private float getMeterScale(float currentValue, float maxValue, float minValue = 1.0f)
	{
		return ((currentValue - minValue) / (maxValue - minValue)) * 5.4f;
	}
	
	/// <summary>
	/// Builds six meter groups of the same shape, stacked downward 17 units apart, each a bar, an
	/// overlay and a hover button. Only the y offset, the range passed to getMeterScale and the
	/// hover text differ between groups.
	/// </summary>
	private void updatePowerupGraphs()
	{
		// Hack Resistance
		//
		FSprite powerupMeterHackDefense = new FSprite("obnetix-hud-unit");
		// A left-top anchor makes scaleX grow the bar rightward from a fixed start, and lets y be
		// measured down from the background's top edge.
		powerupMeterHackDefense.SetAnchor( 0.0f, 1.0f );
		// The bar starts 23 units in from the background's left edge, and its top sits 7 units
		// below the background's top.
		powerupMeterHackDefense.x = -(hudBackground.width * 0.5f) + 23.0f;
		powerupMeterHackDefense.y = (hudBackground.height * 0.5f) - 7.0f;
		// Hack defense spans 1 to 3.
		powerupMeterHackDefense.scaleX = getMeterScale(powerupHackDefense, 3.0f, 1.0f);
		powerupMeterHackDefense.color = Color.green;
		powerupMeterHackDefense.sortZ = 2.0f;
		AddChild(powerupMeterHackDefense);
		
		// apply graphic overlays
		FSprite powerupMeterHackDefenseOverlay = new FSprite("obnetix-hud-meter-overlay");
		powerupMeterHackDefenseOverlay.SetAnchor( 0.0f, 1.0f );
		// The overlay is shifted one unit left and one up to frame the bar. It is not scaled, so
		// it always shows the full meter length whatever the value.
		powerupMeterHackDefenseOverlay.x = powerupMeterHackDefense.x - 1.0f;
		powerupMeterHackDefenseOverlay.y = powerupMeterHackDefense.y + 1.0f;
		powerupMeterHackDefenseOverlay.sortZ = 3.0f;
		AddChild(powerupMeterHackDefenseOverlay);
		
		// buttons
		SRHoverButton levelButtonSlimHackDefense = new SRHoverButton("obnetix-level-button", "obnetix-level-button", "obnetix-level-button", null, "obnetix-level-text-slim");
		// The button sits 11 units left of the bar and 5 units lower.
		levelButtonSlimHackDefense.x = powerupMeterHackDefense.x - 11.0f;
		levelButtonSlimHackDefense.y = powerupMeterHackDefense.y - 5.0f;
		levelButtonSlimHackDefense.shouldSortByZ = true;
		// Clear colors in all three states hide the button itself, so only its hover graphic and
		// label appear when the pointer is over it.
		levelButtonSlimHackDefense.SetColors(Color.clear, Color.clear, Color.clear);
		levelButtonSlimHackDefense.sortZ = 100.0f;
		// Called after x and y are set because AddHoverLabel uses the button's position to decide
		// whether the hover text fits on the right or must flip to the left.
		levelButtonSlimHackDefense.AddHoverLabel("smash_font", "Hack Defense", Color.white);
		AddChild(levelButtonSlimHackDefense);
		
		// Damage Reduction
		//
		FSprite powerupMeterDamageReduction = new FSprite("obnetix-hud-unit");
		powerupMeterDamageReduction.SetAnchor( 0.0f, 1.0f );
		powerupMeterDamageReduction.x = -(hudBackground.width * 0.5f) + 23.0f;
		powerupMeterDamageReduction.y = (hudBackground.height * 0.5f) - 24.0f;
		// Damage reduction spans 1 to 5.
		powerupMeterDamageReduction.scaleX = getMeterScale(powerupDamageReduction, 5.0f, 1.0f);
		powerupMeterDamageReduction.color = Color.green;
		powerupMeterDamageReduction.sortZ = 2.0f;
		AddChild(powerupMeterDamageReduction);
		
		// apply graphic overlays
		FSprite powerupMeterDamageReductionOverlay = new FSprite("obnetix-hud-meter-overlay");
		powerupMeterDamageReductionOverlay.SetAnchor( 0.0f, 1.0f );
		powerupMeterDamageReductionOverlay.x = powerupMeterDamageReduction.x - 1.0f;
		powerupMeterDamageReductionOverlay.y = powerupMeterDamageReduction.y + 1.0f;
		powerupMeterDamageReductionOverlay.sortZ = 3.0f;
		AddChild(powerupMeterDamageReductionOverlay);
		
		// buttons
		SRHoverButton levelButtonSlimDamageReduction = new SRHoverButton("obnetix-level-button", "obnetix-level-button", "obnetix-level-button", null, "obnetix-level-text-slim");
		levelButtonSlimDamageReduction.x = powerupMeterDamageReduction.x - 11.0f;
		levelButtonSlimDamageReduction.y = powerupMeterDamageReduction.y - 5.0f;
		levelButtonSlimDamageReduction.shouldSortByZ = true;
		levelButtonSlimDamageReduction.SetColors(Color.clear, Color.clear, Color.clear);
		levelButtonSlimDamageReduction.sortZ = 100.0f;
		levelButtonSlimDamageReduction.AddHoverLabel("smash_font", "Damage Reduction", Color.white);
		AddChild(levelButtonSlimDamageReduction);
		
		// Max Weapon Damage
		//
		FSprite powerupMeterWeaponDamage = new FSprite("obnetix-hud-unit");
		powerupMeterWeaponDamage.SetAnchor( 0.0f, 1.0f );
		powerupMeterWeaponDamage.x = -(hudBackground.width * 0.5f) + 23.0f;
		powerupMeterWeaponDamage.y = (hudBackground.height * 0.5f) - 41.0f;
		// Weapon damage spans 1 to 4.
		powerupMeterWeaponDamage.scaleX = getMeterScale(powerupDamage, 4.0f, 1.0f);
		powerupMeterWeaponDamage.color = Color.green;
		powerupMeterWeaponDamage.sortZ = 2.0f;
		AddChild(powerupMeterWeaponDamage);
		
		// apply graphic overlays
		FSprite powerupMeterWeaponDamageOverlay = new FSprite("obnetix-hud-meter-overlay");
		powerupMeterWeaponDamageOverlay.SetAnchor( 0.0f, 1.0f );
		powerupMeterWeaponDamageOverlay.x = powerupMeterWeaponDamage.x - 1.0f;
		powerupMeterWeaponDamageOverlay.y = powerupMeterWeaponDamage.y + 1.0f;
		powerupMeterWeaponDamageOverlay.sortZ = 3.0f;
		AddChild(powerupMeterWeaponDamageOverlay);
		
		// buttons
		SRHoverButton levelButtonSlimWeaponDamage = new SRHoverButton("obnetix-level-button", "obnetix-level-button", "obnetix-level-button", null, "obnetix-level-text-slim");
		levelButtonSlimWeaponDamage.x = powerupMeterWeaponDamage.x - 11.0f;
		levelButtonSlimWeaponDamage.y = powerupMeterWeaponDamage.y - 5.0f;
		levelButtonSlimWeaponDamage.shouldSortByZ = true;
		levelButtonSlimWeaponDamage.SetColors(Color.clear, Color.clear, Color.clear);
		levelButtonSlimWeaponDamage.sortZ = 100.0f;
		levelButtonSlimWeaponDamage.AddHoverLabel("smash_font", "Weapon Damage", Color.white);
		AddChild(levelButtonSlimWeaponDamage);
		
		// Firing Rate
		//
		FSprite powerupMeterFiringRate = new FSprite("obnetix-hud-unit");
		powerupMeterFiringRate.SetAnchor( 0.0f, 1.0f );
		powerupMeterFiringRate.x = -(hudBackground.width * 0.5f) + 23.0f;
		powerupMeterFiringRate.y = (hudBackground.height * 0.5f) - 58.0f;
		// The firing rate meter shows the haste value over 1 to 3.
		powerupMeterFiringRate.scaleX = getMeterScale(powerupHaste, 3.0f, 1.0f);
		powerupMeterFiringRate.color = Color.green;
		powerupMeterFiringRate.sortZ = 2.0f;
		AddChild(powerupMeterFiringRate);
		
		// apply graphic overlays
		FSprite powerupMeterFiringRateOverlay = new FSprite("obnetix-hud-meter-overlay");
		powerupMeterFiringRateOverlay.SetAnchor( 0.0f, 1.0f );
		powerupMeterFiringRateOverlay.x = powerupMeterFiringRate.x - 1.0f;
		powerupMeterFiringRateOverlay.y = powerupMeterFiringRate.y + 1.0f;
		powerupMeterFiringRateOverlay.sortZ = 3.0f;
		AddChild(powerupMeterFiringRateOverlay);
		
		// buttons
		SRHoverButton levelButtonSlimFiringRate = new SRHoverButton("obnetix-level-button", "obnetix-level-button", "obnetix-level-button", null, "obnetix-level-text-slim");
		levelButtonSlimFiringRate.x = powerupMeterFiringRate.x - 11.0f;
		levelButtonSlimFiringRate.y = powerupMeterFiringRate.y - 5.0f;
		levelButtonSlimFiringRate.shouldSortByZ = true;
		levelButtonSlimFiringRate.SetColors(Color.clear, Color.clear, Color.clear);
		levelButtonSlimFiringRate.sortZ = 100.0f;
		levelButtonSlimFiringRate.AddHoverLabel("smash_font", "Firing Rate", Color.white);
		AddChild(levelButtonSlimFiringRate);
		
		// Acceleration
		//
		FSprite powerupMeterAcceleration = new FSprite("obnetix-hud-unit");
		powerupMeterAcceleration.SetAnchor( 0.0f, 1.0f );
		powerupMeterAcceleration.x = -(hudBackground.width * 0.5f) + 23.0f;
		powerupMeterAcceleration.y = (hudBackground.height * 0.5f) - 75.0f;
		// Acceleration spans only 1 to 1.5, so a value of 1.25 already fills half the bar (2.7).
		powerupMeterAcceleration.scaleX = getMeterScale(powerupAcceleration, 1.5f, 1.0f);
		powerupMeterAcceleration.color = Color.green;
		powerupMeterAcceleration.sortZ = 2.0f;
		AddChild(powerupMeterAcceleration);
		
		// apply graphic overlays
		FSprite powerupMeterAccelerationOverlay = new FSprite("obnetix-hud-meter-overlay");
		powerupMeterAccelerationOverlay.SetAnchor( 0.0f, 1.0f );
		powerupMeterAccelerationOverlay.x = powerupMeterAcceleration.x - 1.0f;
		powerupMeterAccelerationOverlay.y = powerupMeterAcceleration.y + 1.0f;
		powerupMeterAccelerationOverlay.sortZ = 3.0f;
		AddChild(powerupMeterAccelerationOverlay);
		
		// buttons
		SRHoverButton levelButtonSlimAcceleration = new SRHoverButton("obnetix-level-button", "obnetix-level-button", "obnetix-level-button", null, "obnetix-level-text-slim");
		levelButtonSlimAcceleration.x = powerupMeterAcceleration.x - 11.0f;
		levelButtonSlimAcceleration.y = powerupMeterAcceleration.y - 5.0f;
		levelButtonSlimAcceleration.shouldSortByZ = true;
		levelButtonSlimAcceleration.SetColors(Color.clear, Color.clear, Color.clear);
		levelButtonSlimAcceleration.sortZ = 100.0f;
		levelButtonSlimAcceleration.AddHoverLabel("smash_font", "Acceleration", Color.white);
		AddChild(levelButtonSlimAcceleration);
		
		
		// Pickup Range
		//
		FSprite powerupMeterPickupRange = new FSprite("obnetix-hud-unit");
		powerupMeterPickupRange.SetAnchor( 0.0f, 1.0f );
		powerupMeterPickupRange.x = -(hudBackground.width * 0.5f) + 23.0f;
		powerupMeterPickupRange.y = (hudBackground.height * 0.5f) - 92.0f;
		// Pickup range passes a minimum of 8 instead of the default 1, spanning 8 to 26.
		powerupMeterPickupRange.scaleX = getMeterScale(powerupPickupRadius, 26.0f, 8.0f);
		powerupMeterPickupRange.color = Color.green;
		powerupMeterPickupRange.sortZ = 2.0f;
		AddChild(powerupMeterPickupRange);
		
		// apply graphic overlays
		FSprite powerupMeterPickupRangeOverlay = new FSprite("obnetix-hud-meter-overlay");
		powerupMeterPickupRangeOverlay.SetAnchor( 0.0f, 1.0f );
		powerupMeterPickupRangeOverlay.x = powerupMeterPickupRange.x - 1.0f;
		powerupMeterPickupRangeOverlay.y = powerupMeterPickupRange.y + 1.0f;
		powerupMeterPickupRangeOverlay.sortZ = 3.0f;
		AddChild(powerupMeterPickupRangeOverlay);
		
		// buttons
		SRHoverButton levelButtonSlimPickupRange = new SRHoverButton("obnetix-level-button", "obnetix-level-button", "obnetix-level-button", null, "obnetix-level-text-slim");
		levelButtonSlimPickupRange.x = powerupMeterPickupRange.x - 11.0f;
		levelButtonSlimPickupRange.y = powerupMeterPickupRange.y - 5.0f;
		levelButtonSlimPickupRange.shouldSortByZ = true;
		levelButtonSlimPickupRange.SetColors(Color.clear, Color.clear, Color.clear);
		levelButtonSlimPickupRange.sortZ = 100.0f;
		levelButtonSlimPickupRange.AddHoverLabel("smash_font", "Pickup Range", Color.white);
		AddChild(levelButtonSlimPickupRange);
	}
	
	/// <summary>
	/// Adds seven text labels in one column at x -21, each measured down from the background's top
	/// edge. The headings carry no number, and the indented lines under them print the loaded
	/// counters.
	/// </summary>
	private void showShipStats()
	{
		
		FLabel scoreLabel = new FLabel("smash_font", "Score: " + statsScore);
		scoreLabel.sortZ = 10.0f;
		scoreLabel.x = -21.0f;
		scoreLabel.y = (hudBackground.height * 0.5f) - 14.0f;
		// A bottom-left anchor makes the text grow right and up from the given point.
		scoreLabel.SetAnchor( 0.0f, 0.0f );
		AddChild(scoreLabel);
		
		FLabel animalsLabel = new FLabel("smash_font", "Animals:");
		animalsLabel.sortZ = 10.0f;
		animalsLabel.x = -21.0f;
		animalsLabel.y = (hudBackground.height * 0.5f) - 33.0f;
		animalsLabel.SetAnchor( 0.0f, 0.0f );
		AddChild(animalsLabel);
		
		FLabel saveLabel = new FLabel("smash_font", "-Saved: " + statsAnimalsCollected);
		saveLabel.sortZ = 10.0f;
		saveLabel.x = -21.0f;
		saveLabel.y = (hudBackground.height * 0.5f) - 45.0f;
		saveLabel.SetAnchor( 0.0f, 0.0f );
		AddChild(saveLabel);
		
		FLabel starveLabel = new FLabel("smash_font", "-Starved: " + statsAnimalsStarving);
		starveLabel.sortZ = 10.0f;
		starveLabel.x = -21.0f;
		starveLabel.y = (hudBackground.height * 0.5f) - 57.0f;
		starveLabel.SetAnchor( 0.0f, 0.0f );
		AddChild(starveLabel);
		
		// This line prints the counter loaded from the AnimalsDestroyed key.
		FLabel euthanizeLabel = new FLabel("smash_font", "-Euthanized: " + statsAnimalsDestroyed);
		euthanizeLabel.sortZ = 10.0f;
		euthanizeLabel.x = -21.0f;
		euthanizeLabel.y = (hudBackground.height * 0.5f) - 69.0f;
		euthanizeLabel.SetAnchor( 0.0f, 0.0f );
		AddChild(euthanizeLabel);
		
		FLabel enemiesLabel = new FLabel("smash_font", "Enemies:");
		enemiesLabel.sortZ = 10.0f;
		enemiesLabel.x = -21.0f;
		enemiesLabel.y = (hudBackground.height * 0.5f) - 88.0f;
		enemiesLabel.SetAnchor( 0.0f, 0.0f );
		AddChild(enemiesLabel);
		
		FLabel destroyLabel = new FLabel("smash_font", "-Destroyed: " + statsEnemiesDestroyed);
		destroyLabel.sortZ = 10.0f;
		destroyLabel.x = -21.0f;
		destroyLabel.y = (hudBackground.height * 0.5f) - 100.0f;
		destroyLabel.SetAnchor( 0.0f, 0.0f );
		AddChild(destroyLabel);
	}

}
