/*
 * Holds one quad's four corners and colors, and can place the corners so the quad covers a
 * straight segment of a given thickness.
 */
using UnityEngine;

public class FDrawingQuad
{
    public Vector2 tlVertice;
    public Vector2 blVertice;
    public Vector2 brVertice;
    public Vector2 trVertice;
    public Color tlColor;
    public Color blColor;
    public Color brColor;
    public Color trColor;

    public FDrawingQuad(Color color)
    {
        this.tlColor = this.blColor = this.brColor = this.trColor = color;
    }

    public bool SetLineVertices(Vector2 fromPosition, Vector2 toPosition, float thickness, FDrawingCursor cursor)
    {

        Vector2 lineAxis = toPosition - fromPosition;
        float lineLength = Mathf.Sqrt(lineAxis.sqrMagnitude);
        // Segments shorter than half a point return false and leave the corners and cursor
        // unchanged.
        if (lineLength < 0.5f)
        {
            return false;
        }

        // The unit direction is turned a quarter turn to get the normal, so (0,0) to (10,0) with
        // thickness 4 gives tl (0,2), bl (0,-2), tr (10,2), br (10,-2).
        lineAxis = lineAxis / lineLength;
        Vector2 normalAxis = new Vector2(-lineAxis.y, lineAxis.x);

        tlVertice = fromPosition + normalAxis * thickness * 0.5f;
        blVertice = fromPosition - normalAxis * thickness * 0.5f;

        trVertice = toPosition + normalAxis * thickness * 0.5f;
        brVertice = toPosition - normalAxis * thickness * 0.5f;

        if (cursor != null)
        {
            cursor.direction = lineAxis;
        }

        return true;
    }
}
