/*
 * Builds a scores panel for one mission: a name field with a random-name button, a leaderboard
 * link, and a two-column list of each level's saved best score. The constructor stores the
 * mission, the level count and the preference key prefix, then adds the background before calling
 * showScores. Every position in showScores is measured from the background's width and height.
 */
using UnityEngine;

public class ScoreHud : FContainer
{
    public FSprite hudBackground;
	private int missionNumber;
	private int maxLevelNumber;
	private string baseMissionPreference;
	
	private SRInputField playerNameField;
	
    public ScoreHud (int mission, int maxLevel) : base()
    {
		missionNumber = mission;
		maxLevelNumber = maxLevel;
		// Level scores are read with this prefix plus the level number, so mission 2 level 7 reads
		// preferenceMissionLevelScoreM2L7.
		baseMissionPreference = "preferenceMissionLevelScoreM" + missionNumber + "L";
		
		// With z sorting on, children draw in sortZ order, so the background at 1 sits under the
		// labels and controls at 3.
		this.shouldSortByZ = true;
		
		this.hudBackground = new FSprite("obnetix-scores-hud");
		this.hudBackground.sortZ = 1;
		this.AddChild(this.hudBackground);
		
		showScores ();
	}
	
	private void HandleRandomNameButtonRelease (FButton button)
	{
		SRMarkovChainNames nameGenerator = new SRMarkovChainNames (2, 5);
		// Replaces whatever is in the field built by showScores with a generated name.
		playerNameField.setText (nameGenerator.getRandomName());	
	}
	
	private void HandleScoreboardButtonRelease (FButton button)
	{
		Application.OpenURL("http://studio.example/site/drspacezoo-scores.acc");
	}
	
	void showScores () {
		FLabel labelPlayerName = new FLabel ("smash_font", "Player Name:");
		labelPlayerName.sortZ = 3;
		labelPlayerName.x = -(hudBackground.width * 0.5f) + 6;
		labelPlayerName.y = hudBackground.height * 0.5f - 10;
		labelPlayerName.SetAnchor(0f, 1f);
		AddChild(labelPlayerName);
		
		playerNameField = new SRInputField("preferencePlayerName", "obnetix-hud-wide-button", 20, "obnetix-select");
		playerNameField.sortZ = 3;
		playerNameField.x = 22;
		playerNameField.y = hudBackground.height * 0.5f - 16;
		AddChild (playerNameField);
		
		SRHoverButton randomNameButton = new SRHoverButton(
                "obnetix-scores-random-button",
                "obnetix-scores-random-button",
                "obnetix-scores-random-button",
                "obnetix-pickup", "obnetix-level-text-slim");
		randomNameButton.sortZ = 3;
			
		randomNameButton.x = 96;		
		randomNameButton.y = playerNameField.y;
		randomNameButton.SetColors(Color.white, Color.green, Color.gray);
		randomNameButton.SignalRelease += HandleRandomNameButtonRelease;
		randomNameButton.AddHoverLabel ("smash_font", "Generate Name", Color.white);
		AddChild (randomNameButton);
		
		FLabel labelMissionNumber = new FLabel ("smash_font", "Mission " + missionNumber);
		labelMissionNumber.sortZ = 3;
		labelMissionNumber.x = labelPlayerName.x;
		labelMissionNumber.y = hudBackground.height * 0.5f - 34;
		labelMissionNumber.SetAnchor(0f, 1f);
		AddChild(labelMissionNumber);
		
		SRHoverButton linkButton = new SRHoverButton(
                "obnetix-hud-wide-button",
                "obnetix-hud-wide-button",
                "obnetix-hud-wide-button",
                "obnetix-pickup", "obnetix-level-text");
		
		linkButton.x = hudBackground.width * 0.5f - 68;
		linkButton.y = hudBackground.height * 0.5f - 38;
		linkButton.SetColors(new Color (0xDC/255f, 0xD1/255f, 0x6B/255f, 1f), new Color (0x3B/255f, 0x23/255f, 0x56/255f, 1f), new Color (0xD1/255f, 0x4B/255f, 0x4D/255f, 1f));
		linkButton.SignalRelease += HandleScoreboardButtonRelease;
		linkButton.sortZ = 100;		
		linkButton.AddLabel("smash_font", "Web Leaderboard", Color.white);	
		linkButton.label.y = 1;
		AddChild(linkButton);

		// Only on the two web player platforms does the link button get a hover note, which warns
		// that selecting it leaves the game.
		if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer) {
			linkButton.AddHoverLabel ("smash_font", "Note: Selecting\n Will Exit Web Game", Color.white);		
		}

		
		float changeY = 0;
		
		// Rows start 22 points below the mission label and step 16 points down.
		int startY = (int)labelMissionNumber.y-22;
		int incrementY = -16;
		int startX = (int)(-(hudBackground.width * 0.5f)) + 6;
		int endX = -4;
		
		int columnIndex = 0;
		int columnWidth = 128;
		for (int i = 1; i <= maxLevelNumber; i++) {	
			// The second column starts at half the level count, rounded down, plus one, and its
			// rows restart at the top. With 10 levels, levels 1-5 go left and 6-10 go right; with
			// 9 levels, 1-4 go left and 5-9 go right.
			if (i == (int)(maxLevelNumber*0.5f)+1) {
				columnIndex++;
				changeY = 0;
			}

			int levelScore = SRPlayerSaveData.getPreferenceInt(baseMissionPreference + i);
			
			FLabel labelLevelNumber = new FLabel ("smash_font", "Level " + i);
			labelLevelNumber.sortZ = 3;
			// Level names anchor left at startX and scores anchor right at endX, both shifted 128
			// per column; a 256-wide background puts column 0 between -122 and -4 and column 1
			// between 6 and 124.
			labelLevelNumber.x = startX + columnIndex * columnWidth;
			labelLevelNumber.y = changeY * incrementY + startY;
			labelLevelNumber.SetAnchor(0f, 0.5f);
			AddChild(labelLevelNumber);		
			
			FLabel labelLevelScore = new FLabel ("smash_font", " " + levelScore);
			labelLevelScore.sortZ = 3;
			labelLevelScore.x = endX + columnIndex * columnWidth;
			labelLevelScore.y = changeY * incrementY + startY;
			labelLevelScore.SetAnchor(1f, 0.5f);
			AddChild(labelLevelScore);	
			
			changeY += 1;
		}
	}
}
