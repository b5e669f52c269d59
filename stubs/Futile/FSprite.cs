// Replaces the Futile library's atlases, sprites, shaders and labels; it draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class FAtlasElement
{
	public string name;
	internal Vector2 sourceSize = new Vector2(16f, 16f);
}

// Art is missing: every element, image and glyph is a blank 16x16-point placeholder.
public class FAtlasManager
{
	private Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();

	public void LoadAtlas(string atlasPath) { }

	public void LoadImage(string imagePath) { GetElementWithName(imagePath); }

	public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY) { }

	/// <summary>
	/// Any name gives an element here, made on first request and reused after that; Futile's atlas
	/// manager throws for a name that no loaded atlas holds.
	/// </summary>
	public FAtlasElement GetElementWithName(string elementName)
	{
		FAtlasElement element;
		if (!_elements.TryGetValue(elementName, out element))
			_elements[elementName] = element = new FAtlasElement { name = elementName };
		return element;
	}
}

public class FShader
{
	public static readonly FShader Basic = new FShader();
}

public class FSprite : FNode
{
	public FAtlasElement element;
	public Color color = Color.white;
	public FShader shader = FShader.Basic;
	internal float anchorX = 0.5f, anchorY = 0.5f;

	public FSprite(string elementName)
	{
		element = Futile.atlasManager.GetElementWithName(elementName);
	}

	public void SetAnchor(float newAnchorX, float newAnchorY) { anchorX = newAnchorX; anchorY = newAnchorY; }

	public float width { get { return element.sourceSize.x * scaleX; } }
	public float height { get { return element.sourceSize.y * scaleY; } }

	// The element's rectangle in the sprite's own points, placed by the anchor.
	internal Rect localRect
	{
		get { return new Rect(-anchorX * element.sourceSize.x, -anchorY * element.sourceSize.y, element.sourceSize.x, element.sourceSize.y); }
	}
}

public class FTextParams
{
}

public class FLabel : FNode
{
	public string text;
	public Color color = Color.white;
	internal float anchorX = 0.5f, anchorY = 0.5f;

	public FLabel(string fontName, string text) { this.text = text; }

	public FLabel(string fontName, string text, FTextParams textParams) : this(fontName, text) { }

	public void SetAnchor(float newAnchorX, float newAnchorY) { anchorX = newAnchorX; anchorY = newAnchorY; }
}
