using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sprite that flips through a list of atlas frames, either looping or playing once through a
/// start..stop range.
/// </summary>
public class SRAnimatedSprite : FSprite
{	
	// variables
	private int frameIndex = 0;
	private List<FAtlasElement> frameElements = new List<FAtlasElement>();
	private FAtlasManager atlasManager = Futile.atlasManager;	
	/// <summary>
	/// Frames advance on game frames where frameCount is a multiple of this rate; a rate of zero
	/// would divide by zero.
	/// </summary>
	private int frameAnimationRate = 2;
	
	private int startIndex = 0;
	private int stopIndex = 0;
	
	// Handle Loop or Closed animations
	private bool loopAnimation = true;
	
	// constructor
	public SRAnimatedSprite(string frameSprite, int animationRate = 2) : base(frameSprite)
	{
		// The constructor's sprite is always frame 0.
		frameElements.Add(atlasManager.GetElementWithName(frameSprite));

		frameAnimationRate = animationRate;
		ListenForUpdate(HandleUpdate);
	}
	
	public void AddFrame(string frameSprite)
	{
		frameElements.Add(atlasManager.GetElementWithName(frameSprite));
	}
	
	public void setFrameStartStop(int newStartIndex, int newStopIndex)
	{
		startIndex = newStartIndex;
		stopIndex = newStopIndex;
		
		if (startIndex < 0)
		{
			startIndex = 0;
		}
		if (startIndex > frameElements.Count-1)
		{
			startIndex = frameElements.Count-1;
		}
		// The stop index is clamped to the last frame added so far, so all frames must be added
		// before this call.
		if (stopIndex >= frameElements.Count-1)
		{
			stopIndex = frameElements.Count-1;
		}
		if (stopIndex < 0)
		{
			stopIndex = 0;
		}
		if (stopIndex < startIndex)
		{
			stopIndex = startIndex;
		}
		frameIndex = startIndex;
		
		// Setting a range switches to play-once mode until startLooping is called.
		loopAnimation = false;
	}
	
	public void startLooping()
	{
		loopAnimation = true;
	}
	
	// listen for update delegate method
	private void HandleUpdate()
	{
		if (Time.frameCount % frameAnimationRate == 0 && frameElements.Count > 0)
		{
			if (loopAnimation)
			{
				updateLoopingAnimation();
			}
			else
			{
				updateLoopAnimation();
			}
		}
	}
	
	// update looping animation, animate until condition met
	private void updateLoopingAnimation() 
	{
		// increment
		frameIndex++;
		// update the element
		this.element = frameElements[frameIndex % frameElements.Count];
	}
	
	// update the animation, animate until condition met
	private void updateLoopAnimation() 
	{
		// image is the end image, see if we need to animate or remove the sprite
		if (frameIndex >= startIndex && frameIndex <= stopIndex)
		{
			// iterate the index if less than stop
			if (frameIndex < stopIndex)
			{
				frameIndex++;
			}
			
			// At the stop frame the same element is set again each tick, so the sprite holds on
			// its last frame.
			this.element = frameElements[frameIndex];
		}
	}
}
