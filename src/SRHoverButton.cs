/*
 * Extends the button with a hover graphic and text label that show only while the pointer is over
 * the button and it is not pressed. AddHoverLabel places both beside the button and flips them to
 * the left if they would pass the right screen edge. UpdateOverState shows and hides them. The
 * mission, level and bonus fields are only stored by their setters here.
 */
using UnityEngine;

public class SRHoverButton : FButton
{
	// private variables
	private FLabel hoverLabel;
	private FSprite hoverSprite;
	public int missionNumber;
	public int levelNumber;
	public int bonusLevel;
	
	
	// constructor
	public SRHoverButton(string upElementName, string downElementName, string overElementName, string clickSoundName, string hoverSpriteName = "obnetix-level-text") : base(upElementName, downElementName, overElementName, clickSoundName)
	{
		// Created now, but added as a child only when AddHoverLabel runs.
		hoverSprite = new FSprite(hoverSpriteName);
	}
	
	public void setMissionAndLevel(int targetMissionNumber, int targetLevelNumber)
	{
		missionNumber = targetMissionNumber;
		levelNumber = targetLevelNumber;
	}
	
	public void enableBonusLevelTrigger(int bonusLevelNumber)
	{
		bonusLevel = bonusLevelNumber;
	}
	
	public FLabel AddHoverLabel (string fontName, string text, Color color)
    {
		if (hoverLabel != null)
			RemoveChild(hoverLabel);
		
		// setup hover sprite
		hoverSprite.SetAnchor( 0.0f, 0.5f );
		// With a left-middle anchor, this puts the hover graphic 2 units past the right edge of
		// the button sprite.
		hoverSprite.x = _sprite.x + (_sprite.width * 0.5f) + 2.0f;// how wide the sprite is / 2
		hoverSprite.y = 0.0f; // align to mid of the button 
		hoverSprite.isVisible = false;
		AddChild(hoverSprite);
		
		// setup the actual hover label
        hoverLabel = new FLabel(fontName, text, new FTextParams());
        hoverLabel.color = color;
		hoverLabel.SetAnchor( 0.0f, 0.5f );
        hoverLabel.x = hoverSprite.x + 8.0f;
        hoverLabel.y = hoverSprite.y + 1.0f;
		hoverLabel.isVisible = false;
        AddChild(hoverLabel);
		
		// check bounds
		if (this.x +hoverSprite.x+hoverSprite.width  > Futile.screen.halfWidth)
		{
			hoverSprite.x = _sprite.x  - (_sprite.width * 0.5f) - 2.0f;
        	hoverSprite.rotation = 180.0f;
        	hoverLabel.x = hoverSprite.x + 4.0f - hoverSprite.width;
		}
		
        return hoverLabel;
    }
	
  	/// <summary>
    /// Updates the touch is over state.
    /// </summary>
	protected override void UpdateOverState()
    {
		// Nothing changes while the button is pressed or before AddHoverLabel has run.
		if (_isTouchDown || hoverLabel == null)
            return;

        // convert the mouse position to local coordinates
        Vector2 mouseLocalPosition = GetLocalMousePosition();

        if (_hitRect.Contains(mouseLocalPosition)) // touch over state
        {
			_sprite.element = _overElement;
			hoverSprite.isVisible = true;
			hoverLabel.isVisible = true;
			
            if (_shouldUseCustomColors)
            {
                _sprite.color = _overColor;
            }

        }
        else // touch up state 
        {
			_sprite.element = _upElement;
			hoverSprite.isVisible = false;
			hoverLabel.isVisible = false;
            if (_shouldUseCustomColors)
            {
                _sprite.color = _upColor;
            }
        }
    }
}
