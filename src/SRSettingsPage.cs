using UnityEngine;

// This page shows the settings panel, opened from the title's Settings button

public class SRSettingsPage : Page {
	
	public SRSettingsPage () {
		shouldSortByZ = true;
	}
	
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
		logo.y = Futile.screen.halfHeight - 10.0f;
		logo.sortZ = 2.0f;
		AddChild(logo);
		
		//
		// Settings Panel, a little below the centre to clear the logo
		//
		SettingsHud settingsHud = new SettingsHud();
		settingsHud.x = 0.0f;
		settingsHud.y = -10.0f;
		settingsHud.sortZ = 3.0f;
		AddChild(settingsHud);
		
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
	}
	
	private void HandleTitleButtonRelease(FButton button)
	{
		SRSpaceZoo.instance.changePage(PageType.MainPage);
	}
}
