using UnityEngine;

/// <summary>
/// Panel shown over a level after its dialog: the target animal and a choice between the two
/// ways of steering. Picking one saves it as preferenceRelativeControls and hides the panel,
/// which lets play begin.
/// </summary>
public class InputChooserHud : FContainer
{
	private FButton relativeButton;
	
	public InputChooserHud(string targetAnimalType)
	{
		// Z sorting draws the labels, animal and buttons above the background at 1.
		shouldSortByZ = true;
		
		FSprite hudBackground = new FSprite("obnetix-input-chooser-hud");
		hudBackground.sortZ = 1;
		AddChild(hudBackground);
		
		FLabel titleLabel = new FLabel("smash_font", "Rescue this animal! How should your ship steer?");
		titleLabel.sortZ = 3;
		titleLabel.y = 44;
		AddChild(titleLabel);
		
		// The animal's sprite is named by its type
		FSprite targetAnimalSprite = new FSprite(targetAnimalType);
		targetAnimalSprite.scale = 2;
		targetAnimalSprite.sortZ = 3;
		targetAnimalSprite.y = 16;
		AddChild(targetAnimalSprite);
		
		relativeButton = addChoiceButton(-64, "Relative", "Thrust along\nthe ship's facing");
		addChoiceButton(64, "Absolute", "Thrust along\nthe screen's axes");
	}
	
	private FButton addChoiceButton(float buttonX, string buttonText, string descriptionText)
	{
		FButton choiceButton = new FButton("obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-pickup");
		choiceButton.x = buttonX;
		choiceButton.y = -24;
		choiceButton.SetColors(new Color(220/255.0f, 209/255.0f, 107/255.0f, 1.0f), new Color(59/255.0f, 35/255.0f, 86/255.0f, 1.0f), new Color(209/255.0f, 75/255.0f, 77/255.0f, 1.0f));
		choiceButton.SignalRelease += HandleChoiceButtonRelease;
		choiceButton.AddLabel("smash_font", buttonText, Color.white);
		choiceButton.label.y += 1;
		choiceButton.label.color = new Color(220/255.0f, 209/255.0f, 107/255.0f, 1.0f);
		choiceButton.sortZ = 4;
		AddChild(choiceButton);
		
		FLabel descriptionLabel = new FLabel("smash_font", descriptionText);
		descriptionLabel.sortZ = 3;
		descriptionLabel.x = buttonX;
		descriptionLabel.y = -48;
		AddChild(descriptionLabel);
		
		return choiceButton;
	}
	
	// The game reads the choice through Player.setPlayerControls once this panel is hidden
	private void HandleChoiceButtonRelease(FButton button)
	{
		SRPlayerSaveData.setPreferenceBool("preferenceRelativeControls", button == relativeButton);
		isVisible = false;
	}
}
