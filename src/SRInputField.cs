/*
 * Edits a saved preference string through a clickable text box. The constructor shows the stored
 * value in the button's label. The first release starts editing, and a second release or Enter
 * writes the label text back to the preference and stops editing. While editing, Update takes each
 * frame's typed characters, dropping one on backspace and appending others up to maxCharacters.
 * setText replaces the text from code and saves it at once.
 */
using UnityEngine;

public class SRInputField : FContainer
{
    #region Member Variables
    private FLabel inputFieldLabel;
    private FButton inputField;
    private string characterSoundFile;
    private string preferenceName;
    private int maxCharacters;
    /// <summary>
    /// True from the release that starts editing until the save that ends it; Update ignores typing
    /// while false.
    /// </summary>
    private bool isActive;
    #endregion



    #region SRInputField
    public SRInputField(string fieldPreference, string fieldSprite = "obnetix-hud-wide-button", int newMaxChars = 20, string clickSoundName = "obnetix-select")
    {
        preferenceName = fieldPreference;
        characterSoundFile = clickSoundName;
        maxCharacters = newMaxChars;
        string inputDisplay = SRPlayerSaveData.getPreferenceString(preferenceName);
        inputField = new FButton(fieldSprite, fieldSprite, fieldSprite, clickSoundName);
        inputField.SetColors(SRConstants.TEXT_INPUT_BOX_COLOR_UNSELECTED,
                            SRConstants.TEXT_INPUT_BOX_COLOR_SELECTED,
                            SRConstants.TEXT_INPUT_BOX_COLOR_SELECTED);
        inputField.SignalRelease += HandleInputFieldSelection;
        inputField.AddLabel("smash_font", inputDisplay, Color.white);
        inputField.label.y = 1;
        this.AddChild(inputField);
        // Holding the button's own label means edits show on the button itself and
        // setPreferenceString saves exactly what is displayed.
        inputFieldLabel = inputField.label;
        this.ListenForUpdate(Update);
    }

    private void HandleInputFieldSelection(FButton button)
    {
        // A release while already editing saves instead of toggling, so two releases make one edit
        // session.
        if (isActive == false)
        {
            // Moves the selected color into the first slot to mark the box as editing;
            // setPreferenceString restores the constructor's order.
            inputField.SetColors(SRConstants.TEXT_INPUT_BOX_COLOR_SELECTED,
                                SRConstants.TEXT_INPUT_BOX_COLOR_UNSELECTED,
                                SRConstants.TEXT_INPUT_BOX_COLOR_SELECTED);

            isActive = true;
        }
        else
        {
            setPreferenceString();
        }

    }

    private void setPreferenceString()
    {
        SRPlayerSaveData.setPreferenceString(this.preferenceName, inputFieldLabel.text);
        inputField.SetColors(SRConstants.TEXT_INPUT_BOX_COLOR_UNSELECTED,
                            SRConstants.TEXT_INPUT_BOX_COLOR_SELECTED,
                            SRConstants.TEXT_INPUT_BOX_COLOR_SELECTED);
        isActive = false;
    }

    public void setText(string newText)
    {
        inputFieldLabel.text = newText;
        // Saving here also ends any edit in progress, since setPreferenceString clears isActive.
        setPreferenceString();
    }
    #endregion

    private void Update()
    {
        if (isActive == true && Input.inputString.Length > 0)
        {
            for (int i = 0; i < Input.inputString.Length; i++)
            {
                char currentCharacter = Input.inputString[i];

                FSoundManager.PlaySound(characterSoundFile, 0.5f);

                if (currentCharacter == "\b"[0])
                {
                    if (inputFieldLabel.text.Length > 0)
                    {
                        inputFieldLabel.text = inputFieldLabel.text.Substring(0, inputFieldLabel.text.Length - 1);
                    }
                }
                else if (currentCharacter == "\n"[0] || currentCharacter == "\r"[0])
                {
                    // Enter saves and ends editing, so characters after it in the same frame are
                    // dropped.
                    setPreferenceString();
                    break;
                }
                else
                {
                    // With the default limit of 20, a 20-character label ignores further
                    // characters but still accepts backspace.
                    if (inputFieldLabel.text.Length < maxCharacters)
                    {
                        inputFieldLabel.text += currentCharacter;
                    }
                }
            }
        }
    }
}
