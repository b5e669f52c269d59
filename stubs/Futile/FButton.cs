// Replaces the Futile library's FButton; it draws nothing.
using System;
using UnityEngine;

public class FButton : FContainer, FSingleTouchableInterface
{
	protected FSprite _sprite;
	protected FLabel _label;
	protected FAtlasElement _upElement, _downElement, _overElement;
	protected string _clickSoundName;
	protected Rect _hitRect;
	protected bool _isTouchDown;
	protected bool _shouldUseCustomColors;
	protected Color _upColor, _downColor, _overColor;

	public event Action<FButton> SignalRelease;

	public FButton(string upElementName, string downElementName, string overElementName, string clickSoundName)
	{
		_upElement = Futile.atlasManager.GetElementWithName(upElementName);
		_downElement = Futile.atlasManager.GetElementWithName(downElementName);
		_overElement = Futile.atlasManager.GetElementWithName(overElementName);
		_clickSoundName = clickSoundName;
		_sprite = new FSprite(upElementName);
		AddChild(_sprite);
		// The hit area comes from the sprite's blank 16x16-point placeholder, so with the middle
		// anchor a touch counts only from -8 to 8 on each axis in the button's own points;
		// Futile's button uses the size of its real art.
		_hitRect = _sprite.localRect;
	}

	public FLabel label { get { return _label; } }
	internal FSprite sprite { get { return _sprite; } }
	public int touchPriority { get { return 0; } }

	public void SetColors(Color upColor, Color downColor, Color overColor)
	{
		_shouldUseCustomColors = true;
		_upColor = upColor;
		_downColor = downColor;
		_overColor = overColor;
		_sprite.color = _isTouchDown ? downColor : upColor;
	}

	public FLabel AddLabel(string fontName, string text, Color color)
	{
		if (_label != null) RemoveChild(_label);
		_label = new FLabel(fontName, text);
		_label.color = color;
		AddChild(_label);
		return _label;
	}

	public void SetAnchor(float anchorX, float anchorY)
	{
		_sprite.SetAnchor(anchorX, anchorY);
		_hitRect = _sprite.localRect;
	}

	private void showState(bool down)
	{
		_sprite.element = down ? _downElement : _upElement;
		if (_shouldUseCustomColors) _sprite.color = down ? _downColor : _upColor;
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		if (!_hitRect.Contains(GlobalToLocal(touch.position))) return false;
		_isTouchDown = true;
		showState(true);
		if (_clickSoundName != null) FSoundManager.PlaySound(_clickSoundName);
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
		showState(_hitRect.Contains(GlobalToLocal(touch.position)));
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		_isTouchDown = false;
		showState(false);
		if (_hitRect.Contains(GlobalToLocal(touch.position)) && SignalRelease != null) SignalRelease(this);
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		_isTouchDown = false;
		showState(false);
	}

	internal void updateOverState() { UpdateOverState(); }

	// Shows the over element and colour while the mouse is over the button and it is not pressed.
	protected virtual void UpdateOverState()
	{
		if (_isTouchDown) return;
		bool over = _hitRect.Contains(GetLocalMousePosition());
		_sprite.element = over ? _overElement : _upElement;
		if (_shouldUseCustomColors) _sprite.color = over ? _overColor : _upColor;
	}
}
