using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The line TrailComponent draws behind a bullet, built like a pen: MoveTo sets the start, and
/// each LineTo adds one quad from the pen to the new point and moves the pen there. Clear empties
/// the line before it is rebuilt each frame.
/// </summary>
public class SRTrailSprite : FSprite
{
	public List<FDrawingQuad> quads = new List<FDrawingQuad>();
	
	private float lineThickness = 1f;
	private Color lineColor = Color.white;
	private Vector2 penPosition;
	
	public SRTrailSprite(string elementName) : base(elementName)
	{
	}
	
	public void Clear()
	{
		quads.Clear();
	}
	
	public void SetLineThickness(float thickness)
	{
		lineThickness = thickness;
	}
	
	public void SetLineColor(Color color)
	{
		lineColor = color;
	}
	
	public void MoveTo(float pointX, float pointY)
	{
		penPosition = new Vector2(pointX, pointY);
	}
	
	// A segment under half a point is skipped and the pen stays, so the next one joins on
	public void LineTo(float pointX, float pointY)
	{
		Vector2 linePoint = new Vector2(pointX, pointY);
		FDrawingQuad quad = new FDrawingQuad(lineColor);
		
		if (quad.SetLineVertices(penPosition, linePoint, lineThickness, null))
		{
			quads.Add(quad);
			penPosition = linePoint;
		}
	}
	
	// The line is complete; nothing draws here, so the quads are kept as they are
	public void Flush()
	{
	}
}
