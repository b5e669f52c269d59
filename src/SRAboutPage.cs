/*
 * Draws a credits screen over a field of colored star particles and occasional spinning animal
 * capsules, with one button back to the main page. The constructor only turns on z sorting. Start
 * builds every element, seeds 20 stars across the screen and then registers Update, which spawns
 * new particles at the right edge each frame. Each particle method reuses one shared definition
 * and changes its fields before every AddParticle call.
 */
using UnityEngine;
using System.Text;

// This page shows details about the developer and developer's contact information

public class SRAboutPage : Page {
	/// <summary>
	/// Holds every star and animal particle, with room for 1000 at once.
	/// </summary>
	private FParticleSystem spaceParticles;
	private FParticleDefinition spaceParticle;
	private FParticleDefinition animalParticle;
	/// <summary>
	/// Reused for every star; its channels are overwritten before each particle.
	/// </summary>
	private Color spaceParticleColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	public SRAboutPage () {
		shouldSortByZ = true;
		
	}
	
    /// <summary>
    /// Start this instance.
    /// </summary>
	public override void Start () {
		
		//
		// Background Setup
		//
		FSprite background = new FSprite("Images/obnetix-background");
		background.SetAnchor( 0.5f, 0.5f );
		background.sortZ = 0.0f;
		background.x = 0.0f;
		background.y = 0.0f;
		AddChild(background);
		
		//
		// Logo Setup
		//
		FSprite logo = new FSprite("obnetix-title-name");
		logo.SetAnchor( 0.5f, 1.0f ); // top middle anchor
		logo.scale = 0.5f;
		logo.x = 0.0f;
		// Anchored at its top middle, so the logo hangs 10 units below the top of the screen.
		logo.y = Futile.screen.halfHeight - 10.0f;
		logo.sortZ = 2.0f;
		AddChild(logo);
		
		//
		// Return Button setup
		//
		FButton titleButton = new FButton("obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-pickup");
		titleButton.x = 0.0f;
		titleButton.y = (-Futile.screen.halfHeight) + 20;
		titleButton.SetColors(new Color(220/255.0f, 209/255.0f, 107/255.0f, 1.0f), new Color(59/255.0f, 35/255.0f, 86/255.0f, 1.0f), new Color(209/255.0f, 75/255.0f, 77/255.0f, 1.0f));
		titleButton.SignalRelease += HandleTitleButtonRelease;
		titleButton.AddLabel("smash_font",  "Title", Color.white);
		titleButton.label.y += 1;
		titleButton.label.color = new Color(220/255.0f, 209/255.0f, 107/255.0f, 1.0f);
		titleButton.sortZ = 4.0f;
		AddChild(titleButton);
		
		//
		// Spacezoo Particles
		//
		spaceParticles = new FParticleSystem(1000);
		spaceParticles.sortZ = 1.0f;
		AddChild(spaceParticles);
		// Seeds 20 stars at random x so the screen is not empty on open; after this, new stars
		// only enter from the right edge.
		for(int iCount = 0; iCount < 20; iCount++)
		{
			addSpaceParticle(true);
		}
		
		
		//
		// Instructions Text Setup
		//
		StringBuilder creditsText = new StringBuilder ();
		creditsText.Append("Thank you for playing Dr. Spacezoo!\n");
		creditsText.Append("\n");
		creditsText.Append("Design / Code / Art / Sound / Music / Story:\n");
		creditsText.Append("Alex Sample of ObneTix\n");
		creditsText.Append("\n");
		creditsText.Append("Additional Pixel Art Magic:\n");
		creditsText.Append("Blake Sample - @blakesample\n");
		creditsText.Append("\n");
		creditsText.Append("Special thanks for all their help and feedback:\n");
		creditsText.Append("Casey Sample - @caseysample\n");
		creditsText.Append("Drew Sample - @drewsample\n");
		creditsText.Append("Evan Sample - @evansample\n");
		creditsText.Append("\n");
		creditsText.Append("Made with Futile! Thanks Finn Sample - @finnsample\n");
		creditsText.Append("\n");
		creditsText.Append("Email: support@studio.example\n");
		creditsText.Append("Twitter: @ObneTix\n");
		creditsText.Append("Web: studio.example\n");
		creditsText.Append("(c) 2014 ObneTix, LLC\n");
		creditsText.Append(" \n");
		FLabel aboutUsText = new FLabel("smash_font", creditsText.ToString());
		aboutUsText.sortZ = 3.0f;
		aboutUsText.x = 0.0f; 
		aboutUsText.y = 0.0f;
		// Anchoring at 0.725 of the text's height shifts the multi-line block so most of it sits
		// above the screen center.
		aboutUsText.SetAnchor(0.5f, 0.725f);
		AddChild(aboutUsText);

		// Activate update method
		ListenForUpdate(Update);
		
	}

	/// <summary>
	/// Leaving this page goes through the shared page switcher to the main page.
	/// </summary>
	private void HandleTitleButtonRelease(FButton button)
	{
		SRSpaceZoo.instance.changePage(PageType.MainPage);
	}
	

	// space particle
	private void Update()
	{
		// Integer Random.Range excludes the upper bound, so this picks 0, 1 or 2 and spawns a star
		// on two frames in three. The animal check below picks 0 to 199 and fires on 2 in 200,
		// about once every 100 frames.
		if(Random.Range(0, 3) <= 1) 
		{
			addSpaceParticle();
		}
		
		if(Random.Range(0, 200) <= 1) 
		{
			addSpaceAnimal();
		}
	}
	

	/// <summary>
	/// With useRandomX the star starts anywhere across the screen, shifted right by 100, and gets
	/// no new delay. Otherwise it starts 10 units past the right edge with a delay of 0 to 2.25 in
	/// steps of 0.25. The definition is created once and its fields are overwritten on each call.
	/// </summary>
	public void addSpaceParticle(bool useRandomX = false)
	{
		if (spaceParticle == null)
		{
			spaceParticle = new FParticleDefinition("obnetix-particle");
			spaceParticle.lifetime = 15;
			spaceParticle.x = Futile.screen.halfWidth + 10.0f;
			spaceParticle.speedY = 0.0f;
		}
		
		// The integer range gives 0 to 254, so each channel falls between 0 and just under 1.
		spaceParticleColor.r = Random.Range(0, 255)/255.0f;
		spaceParticleColor.g = Random.Range(0, 255)/255.0f;
		spaceParticleColor.b = Random.Range(0, 255)/255.0f;
		
		spaceParticle.y = Random.Range(-Futile.screen.halfHeight, Futile.screen.halfHeight);
		if (useRandomX) {
			spaceParticle.x = Random.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth) + 100;
		} else {
			spaceParticle.x = Futile.screen.halfWidth + 10.0f;
		}
		// A negative speed moves stars right to left at 25 to 499 units.
		spaceParticle.speedX = -Random.Range(25, 500);
		
		spaceParticle.startColor = spaceParticleColor;
		spaceParticle.endColor = spaceParticleColor;
		// Scale follows speed, so faster stars draw larger. For example, speedX -200 gives
		// startScale -0.1 and endScale -0.002.
		spaceParticle.startScale = spaceParticle.speedX * 0.0005f;
		spaceParticle.endScale = spaceParticle.speedX * 0.00001f;
		// The 20 stars seeded in Start are added before any delay has been set on the shared
		// definition.
		if (!useRandomX) {
			spaceParticle.delay = Random.Range(0, 10) * 0.25f;
		}
		
		spaceParticles.AddParticle(spaceParticle);
	}

	/// <summary>
	/// Emits two particles with the same position and speed so they travel together: first a
	/// capsule turning one way, then one of six animal sprites turning the other way at a fixed
	/// scale of 1.
	/// </summary>
	public void addSpaceAnimal()
	{
		if (animalParticle == null)
		{
			animalParticle = new FParticleDefinition("obnetix-animal-capsule");
		}
		else
		{
			// Restores the capsule image, because the previous call left the shared definition
			// showing an animal.
			animalParticle.SetElementByName("obnetix-animal-capsule");
		}
		
		animalParticle.lifetime = 15;
		animalParticle.y = Random.Range(-Futile.screen.halfHeight, Futile.screen.halfHeight);
		animalParticle.x = Futile.screen.halfWidth + 10.0f;
		animalParticle.speedX = -Random.Range(150, 300);
		animalParticle.speedY= 0.0f;
		animalParticle.startRotation = Random.Range(0, 360);
		animalParticle.endRotation = animalParticle.startRotation + 360.0f;
		
		spaceParticles.AddParticle(animalParticle);
		
		// add the particle animal
		int animalIndex = Random.Range(0, 6);
		if (animalIndex == 0)
		{
			animalParticle.SetElementByName("obnetix-animal-one");
		}
		else if (animalIndex == 1)
		{
			animalParticle.SetElementByName("obnetix-animal-two");
		}
		else if (animalIndex == 2)
		{
			animalParticle.SetElementByName("obnetix-animal-three");
		}
		else if (animalIndex == 3)
		{
			animalParticle.SetElementByName("obnetix-animal-four");
		}
		else if (animalIndex == 4)
		{
			animalParticle.SetElementByName("obnetix-animal-five");
		}
		else
		{
			animalParticle.SetElementByName("obnetix-animal-six");
		}
		
		animalParticle.startRotation = Random.Range(0, 360);
		animalParticle.endRotation = animalParticle.startRotation - 360.0f;
		animalParticle.startScale = 1.0f;
		animalParticle.endScale = 1.0f;

		spaceParticles.AddParticle(animalParticle);
	}
}
