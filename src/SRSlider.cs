using UnityEngine;
using System.Collections.Generic;

//Slider
public class SRSlider : FContainer
{
	private int sliderMin;
	/// <summary>
	/// Also the divisor for volume, so a max of 0 or less leaves the volume at 0.
	/// </summary>
	private int sliderMax = 1;
	private string preferenceName;
	private int preferenceValue;
	
	private List<FButton> sliderList = new List<FButton>();
	
	public SRSlider(int min, int max, string selectedElementName, string clickSoundName, string newPreferenceName) {
		shouldSortByZ = true;
		sliderMin = min;
		sliderMax = max;
		preferenceName = newPreferenceName;
		
		//fetch setting from player's save-data
		preferenceValue = SRPlayerSaveData.getPreferenceInt(preferenceName);
		
		// Both ends are inclusive, so min 0 and max 5 make six buttons; if min exceeds max there
		// are none and nothing is highlighted.
		for(int i = sliderMin; i <= sliderMax; i++){ 
			FButton myNewSliderButtonRef = new FButton(selectedElementName, selectedElementName, selectedElementName, clickSoundName);
			
			// Buttons sit 8 units apart by their number, so a range starting above 0 is offset
			// from the container origin.
			myNewSliderButtonRef.x = (i*8);
			myNewSliderButtonRef.y = 0;
			
			//set colors
			myNewSliderButtonRef.SetColors(new Color(0.8627451f, 0.81960785f, 0.41960785f, 1f), new Color(0.23137255f, 0.13725491f, 0.3372549f, 1f), new Color(0.81960785f, 0.29411766f, 0.3019608f, 1f));
			
			//register the slider selection signal
			myNewSliderButtonRef.SignalRelease += HandleSliderButtonRelease;
			
			//add label
			myNewSliderButtonRef.AddLabel("smash_font", i.ToString(), Color.white);
			myNewSliderButtonRef.label.y = myNewSliderButtonRef.label.y + 1;
			myNewSliderButtonRef.label.color = new Color(0.8627451f, 0.81960785f, 0.41960785f, 1f);
		
			//set the sortZ to the slider's number
			myNewSliderButtonRef.sortZ = i;
			
			//add the new FButton as a child to this container, and add it to the list for easy reference
			AddChild(myNewSliderButtonRef);
			sliderList.Add(myNewSliderButtonRef);
		}
		
		//update the slider status, making sure we got the currently selected one highlighted
		updateSliderStatus();
		
		//apply potential overall state changes to the volume settings for the game
		updateGlobalState();	
	}
	
	//Sets the new slider-selection as the global preference, and highlights the respective button
	private void HandleSliderButtonRelease (FButton buttonRef) {
		//convert the button's text to an int
		int selectedSliderNumber = int.Parse(buttonRef.label.text);
		
		//store as new preference
		preferenceValue = selectedSliderNumber;
		// Saving before updateGlobalState matters, since it reads the level back from the save
		// data rather than from preferenceValue.
		SRPlayerSaveData.setPreferenceInt(preferenceName, preferenceValue);
		
		//highlight the selected slider, and downplay the others
		updateSliderStatus();	
		
		//apply potential overall state changes to the volume settings for the game
		updateGlobalState();
	}
	
	private void updateSliderStatus() {
		//check if the list of sliders is filled
		if(sliderList.Count > 0) {
			//loop through all the sliders
			for(int i = 0; i < sliderList.Count; i++) {
				FButton tempSliderButtonRef = sliderList[i];
				// The label text is the only link from a button to its number, so labels must stay
				// plain integers.
				int tempSliderNumber = int.Parse(tempSliderButtonRef.label.text);
			
				//if this is the selected slider, highlight it
				if(preferenceValue == tempSliderNumber) {
					//active slider look
					tempSliderButtonRef.scale = 1.0f;
					// Putting the selected button above every other sortZ (all at most sliderMax)
					// draws it on top of its overlapping neighbours.
					tempSliderButtonRef.sortZ = sliderMax + 100;
				}
				else {
					//non-active slider look
					tempSliderButtonRef.scale = 0.5f;
					// Non-selected buttons go back to their list index, so a previously raised
					// button drops back into order.
					tempSliderButtonRef.sortZ = i; //keep the non-selected elements ordered 
				}
			}
		}
	}
	
    private void updateGlobalState() {
		// Volume is the stored level over sliderMax, e.g. level 3 of max 5 gives 0.6; min is
		// ignored, so a min above 0 never reaches 0 volume.
		if (preferenceName == "preferenceSoundVolume") {
			int soundVolumeLevel = SRPlayerSaveData.getPreferenceInt("preferenceSoundVolume");

			if((soundVolumeLevel > 0) && (sliderMax > 0)) {
					FSoundManager.soundSource.volume = (float)soundVolumeLevel/sliderMax;
			}
			else {
				//no sound
				FSoundManager.soundSource.volume = 0f;
			}
			
		} else
		if (preferenceName == "preferenceMusicVolume") {
			int musicVolumeLevel = SRPlayerSaveData.getPreferenceInt("preferenceMusicVolume");
     			
			if((musicVolumeLevel > 0) && (sliderMax > 0)) {
					FSoundManager.musicSource.volume = (float)musicVolumeLevel/sliderMax;
			}
			else {
				//no sound
				FSoundManager.musicSource.volume = 0f;
			}
		}
	}		
}
