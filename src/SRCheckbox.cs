using UnityEngine;

public class SRCheckbox : FButton
{	
	private string preferenceName;
	private bool isPreferenceChecked = false;
	
	// constructor
	public SRCheckbox(string buttonElementName, string clickSoundName, string newPreferenceName) : base(buttonElementName, buttonElementName, buttonElementName, clickSoundName)
	{
		// pull this from Prefs
		preferenceName = newPreferenceName;
		// The box starts in the saved state, and each release writes the new state back at once.
		isPreferenceChecked = SRPlayerSaveData.getPreferenceBool(preferenceName);
		
		// button event
		this.SignalRelease += HandleCheckboxButtonRelease;
		
		
		// update the checkbox label to reflect the current state of the checkbox
		updateCheckboxLabel();
	}
	
	// button event
	private void HandleCheckboxButtonRelease (FButton checkboxRef)
	{
		// flip the checkbox toggle
		isPreferenceChecked = !isPreferenceChecked;
		SRPlayerSaveData.setPreferenceBool(preferenceName, isPreferenceChecked);
		updateCheckboxLabel();
	}
	
	// update the Checkbox label
	private void updateCheckboxLabel()
	{
		// The label is created on first use so the constructor can call this method before any
		// label exists.
		if (this.label == null)
		{
			// add the label since it doesn't exist
			this.AddLabel("smash_font",  " ", Color.white);
			this.label.y = 1.0f;
		}
		
		// checkbox X or remove X
		if (isPreferenceChecked)
		{
			this.label.text = "X";
		}
		else
		{
			// A space rather than empty text is used for the unchecked state.
			this.label.text = " ";
		}
	}
	
}
