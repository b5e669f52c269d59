/*
 * Builds and runs a paged dialog popup inside a container. The constructor draws the frame, text
 * label and close button, then calls setZoneAndMissionText. That method reads mission, level and
 * chunk text from an XML resource and cuts each chunk into pages with wrapAndPaginateText. It then
 * shows page 0 and the arrow buttons through showDialogText. A saved preference records that the
 * dialog was seen, so on later openings the popup starts on the last page. The arrow handlers
 * share currentDialogPageNum and keep it within 0 to dialogPages.Count-1, switching button
 * visibility as they move.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class DialogPopup : FContainer{
	// properties
	private int currentDialogPageNum;
	/// <summary>
	/// Starts as a default title and is replaced by the matching level's "name" attribute when one
	/// exists.
	/// </summary>
	public string zooName;
	
	private FLabel textLabel;
	/// <summary>
	/// Pages in display order: each chunk's pages in file order, then the optional animal page, or
	/// a single fallback page.
	/// </summary>
	private List<DialogPage> dialogPages = new List<DialogPage>();
	
	private SRAnimatedSprite actorImage;
	
	private FSprite dialogBorder;
	
	private FButton firstPageButton;
	private FButton nextPageButton;
	private FButton prevPageButton;
	
	public DialogPopup (int missionNumber, int levelNumber=0, int targetAnimalID=-1)
	{
		// Draw order follows sortZ: frame 1, actor 2, text 3, buttons 4.
		shouldSortByZ = true;
		
		// The dialog box graphics
		dialogBorder = new FSprite("smashriot-dialog-border");
		dialogBorder.sortZ = 1;
		AddChild (dialogBorder);

		// The dialog box text
		textLabel = new FLabel("smash_font", " ");
		textLabel.sortZ = 3;
		textLabel.scale = 2;
		
		// With anchor (0, 0.5) this x is the text's left edge, 84 units in from the frame's left
		// side, which leaves room for the actor image placed at +4.
		textLabel.x = -dialogBorder.width*0.5f + 84;
		textLabel.y = 8;
		textLabel.SetAnchor(0.0f, 0.5f);
		
		AddChild (textLabel);
		
		// The dialog box close button
		FButton closeButton = new FButton("smashriot-dialog-button", "smashriot-dialog-button", "smashriot-dialog-button", "smashriot-pickup");
		closeButton.scale = 2;
		// The close button sits 28 units in from the right edge; the page buttons in
		// showDialogText step left from this point in 32-unit gaps.
		closeButton.x = dialogBorder.width*0.5f-28;
		closeButton.y = -dialogBorder.height*0.5f + 20;
		closeButton.SetColors(Color.white, Color.green, Color.gray);
		closeButton.SignalRelease += HandleCloseButtonRelease;
		
		closeButton.sortZ = 4;
		
		closeButton.AddLabel("smash_font", "X", Color.white);
		closeButton.label.y = 1;
		
		AddChild (closeButton);
		
		// Set the text and images and everything
		if (targetAnimalID == -1){
			// Text
			setZoneAndMissionText(missionNumber.ToString(), levelNumber.ToString());
		}else{
			// Animal Collection Text
			setZoneAndMissionText(missionNumber.ToString(), levelNumber.ToString(), targetAnimalID);
		}
		
		// Since we're done with this mission's dialog, save this flag
		string preferenceKey = "preferenceMissionLevelDialogSeenM"+missionNumber+"L"+levelNumber;
		// The key is built per mission and level, e.g. mission 3, level 2 gives "...M3L2". Because
		// the pages are already built here, JumpToLastPage can use dialogPages.Count.
		if (SRPlayerSaveData.preferenceExists(preferenceKey)){
			// If the player has already seen this dialog, jump him straight to the last page of dialog
			JumpToLastPage();
		}else{
			// If this is the first time seeing this, save out a flag to know that this dialog has been seen
			SRPlayerSaveData.setPreferenceBool(preferenceKey, true);
		}
	}
	
	void setZoneAndMissionText(string targetMission, string targetLevel, int targetAnimalID=-1)
	{		
		// Cleared first so that calling this again does not add pages to an earlier set.
		dialogPages.Clear();
		zooName = "A forgotten Space Zoo";

		// Read in the missions xml
	    TextAsset bindata = (TextAsset)Resources.Load("Config/obnetix-config", typeof(TextAsset));
		if (!bindata)
		{
	        Debug.Log("DialogPopup: Couldn't load the xml data from: Config/obnetix-config");
		}
		string xmlString = bindata.ToString();  
		Resources.UnloadAsset(bindata);
      
		XMLReader xmlReader = new XMLReader();
        XMLNode xBase = xmlReader.read(xmlString);
        // The first child of the parsed document is treated as the root whose children are the
        // mission nodes.
        XMLNode missionBaseNode = xBase.children[0];
		
		foreach (XMLNode node in missionBaseNode.children)
		{
			// The attributes are compared as strings, so "3" matches num="3" but not num="03".
			if (node.tagName == "mission" && node.attributes.ContainsKey("num") && (node.attributes["num"] == targetMission)){
				foreach (XMLNode subNode in node.children){
					if (subNode.tagName == "level" && subNode.attributes.ContainsKey("num") && (subNode.attributes["num"] == targetLevel) )	
					{
						if (subNode.attributes.ContainsKey("name")){
							zooName = subNode.attributes["name"];
						}
						
						foreach (XMLNode dialogNode in subNode.children){
							if (dialogNode.tagName == "dialog"){
								// Now cycle through all of our chunks of dialog
								foreach (XMLNode chunkNode in dialogNode.children){
									if (chunkNode.tagName == "chunk"){	
										// A chunk becomes one speaker's text: the last actor child
										// wins, and its line children are joined with newlines.
										string lineText = string.Empty;
										string actor = string.Empty;
										
										foreach (XMLNode actorLineNode in chunkNode.children){
											if (actorLineNode.tagName == "actor"){
												actor = actorLineNode.value;
											}
											
											if (actorLineNode.tagName == "line"){
												if (lineText == string.Empty){
													lineText = actorLineNode.value;
												}else{
													lineText = lineText + "\n" + actorLineNode.value;
												}
											}
										}
										
										// Each chunk is wrapped at 31 characters and may add
										// several pages, all tagged with that chunk's actor.
										wrapAndPaginateText(actor, lineText, 31);
									}
								}
							}
						}
					}
				}
			}
		}
		
		// If this dialog popup is for the Animal Collection, add that last bit of dialog to it
		if (targetAnimalID >= 0){
			addAnimalCollectionPage(targetAnimalID);
		}
		
		// Check and make sure we have at least one page of dialog, and if not
		// add in an error to show the config file needs work
		if (dialogPages.Count == 0){
			// Guarantees at least one page, so the page handlers can index dialogPages[0] and
			// Count-1 without going out of range.
			dialogPages.Add(new DialogPage("spacecat", "Meowrrrr!\n\n(dialog configuration error)"));
		}
		
		// Display the dialog
		showDialogText();
	}
	
	public void showDialogText()
	{
		// Called once per build, and it creates the three arrow buttons each time. Both back
		// buttons start hidden because page 0 is shown first.
		if (dialogPages.Count >= 1){
			textLabel.text = dialogPages[0].text;
			
			displayActorImage(dialogPages[0].actor);
			
			currentDialogPageNum = 0;
						
			// Add the page buttons
				firstPageButton = new FButton("smashriot-dialog-button", "smashriot-dialog-button", "smashriot-dialog-button", "smashriot-pickup");
				firstPageButton.scale = 2;
				firstPageButton.x = dialogBorder.width*0.5f-28-32-32-32;
				firstPageButton.y = -dialogBorder.height*0.5f + 20;
				firstPageButton.SetColors(Color.white, Color.green, Color.gray);
				firstPageButton.SignalRelease += HandleFirstPageButtonRelease;

				firstPageButton.sortZ = 4;

				firstPageButton.AddLabel("smash_font", "<<", Color.white);
				firstPageButton.label.y = 1;
				
				firstPageButton.isVisible = false;
				
				AddChild (firstPageButton);
				
				prevPageButton = new FButton("smashriot-dialog-button", "smashriot-dialog-button", "smashriot-dialog-button", "smashriot-pickup");
				prevPageButton.scale = 2;
				prevPageButton.x = dialogBorder.width*0.5f-28-32-32;
				prevPageButton.y = -dialogBorder.height*0.5f + 20;
				prevPageButton.SetColors(Color.white, Color.green, Color.gray);
				prevPageButton.SignalRelease += HandlePrevPageButtonRelease;

				prevPageButton.sortZ = 4;

				prevPageButton.AddLabel("smash_font", "<", Color.white);
				prevPageButton.label.y = 1;
				
				prevPageButton.isVisible = false;
				
				AddChild (prevPageButton);
				
				nextPageButton = new FButton("smashriot-dialog-button", "smashriot-dialog-button", "smashriot-dialog-button", "smashriot-pickup");
				nextPageButton.scale = 2;
				nextPageButton.x = dialogBorder.width*0.5f-28-32;
				nextPageButton.y = -dialogBorder.height*0.5f + 20;
				nextPageButton.SetColors(Color.white, Color.green, Color.gray);
				nextPageButton.SignalRelease += HandleNextPageButtonRelease;

				nextPageButton.sortZ = 4;

				nextPageButton.AddLabel("smash_font", ">", Color.white);
				nextPageButton.label.y = 1;
				
				// With a single page every arrow stays hidden and only the close button remains.
				if (dialogPages.Count == 1){
					nextPageButton.isVisible = false;
				}
				
				AddChild (nextPageButton);
		}
	}
	
	public void showDialogTextPages()
	{
		if (dialogPages.Count >= 1){
			textLabel.text = dialogPages[0].text;
			displayActorImage(dialogPages[0].actor);
			currentDialogPageNum = 0;
			
			// Add the page buttons
			if (dialogPages.Count > 0){
				// Puts numbered buttons from right to left. For example, with 3 pages, page 3
				// (ii=2) sits 32 units left of the right edge and page 1 sits 64 units left of it,
				// so page 1 ends up leftmost.
				for (int ii = dialogPages.Count-1; ii >= 0; ii--){
					FButton pageButton = new FButton("smashriot-dialog-button", "smashriot-dialog-button", "smashriot-dialog-button", "smashriot-pickup");
					pageButton.x = dialogBorder.width*0.5f-16-16*(dialogPages.Count-ii);
					pageButton.y = -dialogBorder.height*0.5f + 12;
					pageButton.SetColors(Color.white, Color.green, Color.gray);
					pageButton.SignalRelease += HandlePageButtonRelease;

					pageButton.sortZ = 4;

					pageButton.AddLabel("smash_font", (1+ii).ToString(), Color.white);
					
					AddChild (pageButton);
				}
			}
		}
	}
	
	public void wrapAndPaginateText(string actor, string actorText, int maxLineCharacters)
	{
		// Empty entries are dropped, so blank lines in the source vanish and the "\n\n" appended
		// below is the only spacing between paragraphs.
		string[] actorTextLines = actorText.Split (new[]{"\n"}, StringSplitOptions.RemoveEmptyEntries);
		
		StringBuilder stringBuilder = new StringBuilder();
		
		int currentLineChars = 0;
		int currentPageLines = 0;

		for (int ii = 0; ii < actorTextLines.Length; ii++){
			string[] words = actorTextLines[ii].Split (new[]{" "}, StringSplitOptions.RemoveEmptyEntries);
			
			for (int jj = 0; jj < words.Length; jj++){				
				// Each word costs its length plus one trailing space. With max 31, a 5-letter word
				// at 25 used chars gives 31 >= 31, so it goes to a new line first. A line
				// therefore holds at most 30 characters.
				if (currentLineChars + words[jj].Length + 1 >= maxLineCharacters){
					stringBuilder.Append ("\n");
					
					currentLineChars = 0;
					currentPageLines++;
					
					// Ten wrapped lines fill a page. When a line break pushes the count past 9,
					// the text so far becomes a page and the word starts a fresh one.
					if (currentPageLines > 9){
						dialogPages.Add (new DialogPage(actor, stringBuilder.ToString ()));
						currentPageLines = 0;
						
						stringBuilder.Length = 0;
						currentLineChars = 0;	
					}
				}
				
				stringBuilder.Append (words[jj]+" ");
				currentLineChars += words[jj].Length + 1;
			}
			
			// Counts the finished source line plus the blank line that follows it.
			currentPageLines+= 2;
			
			// Detect and make a new page if we are out of space, but don't if we are about to leave the forloop
			if (currentPageLines > 9 && (ii+1 < actorTextLines.Length)){
				dialogPages.Add (new DialogPage(actor, stringBuilder.ToString ()));
				currentPageLines = 0;
						
				stringBuilder.Length = 0;
				currentLineChars = 0;	
			}else{
				stringBuilder.Append ("\n\n");
				currentLineChars = 0;
			}
		}
		
		// Always adds one page per call, even when actorText is empty, in which case the page's
		// text is empty.
		dialogPages.Add (new DialogPage(actor, stringBuilder.ToString ()));
	}
	
	private void displayActorImage(string actorName)
	{
		// Detaches the previous sprite so only one actor image is shown at a time.
		if (actorImage != null){
			actorImage.RemoveFromContainer();
		}
		
		// This actor cycles through seven frames, and every other name gets a single-frame default
		// sprite.
		if (actorName == "dr_spacezoo"){
			actorImage = new SRAnimatedSprite("smashriot-drspacezoo-1",5);
			actorImage.AddFrame("smashriot-drspacezoo-2");
			actorImage.AddFrame("smashriot-drspacezoo-1");
			actorImage.AddFrame("smashriot-drspacezoo-2");
			actorImage.AddFrame("smashriot-drspacezoo-1");
			actorImage.AddFrame("smashriot-drspacezoo-3");
			actorImage.AddFrame("smashriot-drspacezoo-4");
		}else{
			// For now there are no other actor animations
			actorImage = new SRAnimatedSprite("smashriot-animal-two",5);
		}
		
		actorImage.sortZ = 2;
		actorImage.scale = 4;
		
		// Top-left anchor pins the image to the frame's left side, 40 units below its top edge.
		actorImage.SetAnchor(0.0f, 1.0f);
		actorImage.x = -dialogBorder.width*0.5f+4;
		actorImage.y = dialogBorder.height*0.5f-40;
		
		AddChild (actorImage);
	}
	
	private void addAnimalCollectionPage(int targetAnimalID)
	{
		StringBuilder animalCollectionPageText = new StringBuilder();
		animalCollectionPageText.Append ("Please enter the Space Zoo and save this space animal:\n\n");
		// Only IDs 0 to 5 add a name line, so any other ID gets the page without an animal name.
		if (targetAnimalID == 0){
			animalCollectionPageText.Append("Livo Roga " + '¥' + "\n\n");
		}else if (targetAnimalID == 1){
			animalCollectionPageText.Append("Buvuno (Space Cat) " + '¡' + "\n\n");
		}else if (targetAnimalID == 2){
			animalCollectionPageText.Append("Space House Centipede " + '£' + "\n\n");
		}else if (targetAnimalID == 3){
			animalCollectionPageText.Append("Doece " + '¦' + "\n\n");
		}else if (targetAnimalID == 4){
			animalCollectionPageText.Append("Legami " + '¢' + "\n\n");
		}else if (targetAnimalID == 5){
			animalCollectionPageText.Append("Gupu Sofu " + '¤' + "\n\n");
		}
		
		animalCollectionPageText.Append ("Also, before you exit, please save or humanely help all of the other animals in the Space Zoo!\n");
		
		// Goes through the same wrapper, so a long animal page can split into several pages, all
		// tagged with the fixed actor.
		wrapAndPaginateText("dr_spacezoo", animalCollectionPageText.ToString(), 31);
	}
	
	//
	// Methods to respond to button releases
	//
	
	public void closeDialog()
	{
		// Only hides the container and its children; nothing is removed, and the page state is
		// kept.
		isVisible = false;
	}
	
	private void JumpToLastPage()
	{
		// Sets the index to the last page so the next-page handler's increment is clamped back to
		// it, reusing that handler's button setup. Given one page, it stays at 0.
		currentDialogPageNum = dialogPages.Count-1;
		HandleNextPageButtonRelease (null);
	}
	
	private void HandleCloseButtonRelease(FButton button)
	{
		isVisible = false;
	}
	
	private void HandlePageButtonRelease(FButton button)
	{		
		// Maps the button label back to a zero-based index, e.g. "2" gives 1. It does not change
		// currentDialogPageNum or arrow visibility.
		int targetPageID = (int.Parse (button.label.text)) - 1;
		
		if (targetPageID >= 0 && targetPageID < dialogPages.Count){
			textLabel.text = dialogPages[targetPageID].text;
			displayActorImage(dialogPages[targetPageID].actor);
		}
	}
	
	private void HandleFirstPageButtonRelease(FButton button)
	{
		// Set the current page back to the first page
		currentDialogPageNum = 0;
		
		// Page 0 has nothing before it, so both back buttons are hidden.
		firstPageButton.isVisible = false;
		prevPageButton.isVisible = false;
		
		if (dialogPages.Count > 1){
			nextPageButton.isVisible = true;
		}
		
		textLabel.text = dialogPages[currentDialogPageNum].text;
		displayActorImage(dialogPages[currentDialogPageNum].actor);
	}
	
	private void HandleNextPageButtonRelease(FButton button)
	{
		currentDialogPageNum++;
		
		// On reaching the last page, the index is clamped, the next button is hidden and "<<" is
		// shown. "<<" is visible only on that last page.
		if (currentDialogPageNum >= (dialogPages.Count-1)){
			currentDialogPageNum = dialogPages.Count-1;
			nextPageButton.isVisible = false;
			firstPageButton.isVisible = true;
		}else{
			firstPageButton.isVisible = false;
		}
		
		// With more than one page, any forward move leaves a page behind, so the previous button
		// is shown.
		if (dialogPages.Count > 1){
			prevPageButton.isVisible = true;
		}
		
		textLabel.text = dialogPages[currentDialogPageNum].text;
		displayActorImage(dialogPages[currentDialogPageNum].actor);
	}
	
	private void HandlePrevPageButtonRelease(FButton button)
	{		
		currentDialogPageNum--;
		
		// Clamps at page 0 and hides the previous button there. "<<" is hidden on every backward
		// move, since the last page is no longer showing.
		if (currentDialogPageNum <= 0){
			currentDialogPageNum = 0;
			
			prevPageButton.isVisible = false;
		}
		
		firstPageButton.isVisible = false;
		
		if (dialogPages.Count > 1){
			nextPageButton.isVisible = true;
		}
		
		textLabel.text = dialogPages[currentDialogPageNum].text;
		displayActorImage(dialogPages[currentDialogPageNum].actor);
	}
}
