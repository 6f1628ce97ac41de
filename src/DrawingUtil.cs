/*
 * Helpers for immediate-mode GUI rectangles. They draw a texture either stretched over a rectangle
 * or at its own pixel size centred in it. They also move a rectangle so its centre lands on
 * another rectangle's centre or on a given point. The centring overloads get both centres from
 * CentreOfRectangle and shift by the difference through MoveRectangle.
 */
using UnityEngine;

public class DrawingUtil
{
    // how to draw textures based on fit (stretch) or align to center
    public enum DrawMode
    {
        Stretch,
        Align
    }

    public static void DrawTexture(Rect r, Texture2D texture, DrawMode mode)
    {
        if (mode == DrawMode.Stretch)
        {
            GUI.DrawTexture(r, texture);
        }
        else
        {
            // Align uses only the rect's centre, not its size: r=(0,0,100,100) with a 64x32
            // texture draws at (18,34,64,32), and a texture larger than r spills past its edges.
            Vector2 c = new Vector2(r.xMin + (r.width / 2f), r.yMin + (r.height / 2f));
            Vector2 size = new Vector2(texture.width, texture.height);
            Vector2 pos = c - (size / 2.0f);
            Rect drawrect = new Rect(pos.x, pos.y, size.x, size.y);

            GUI.DrawTexture(drawrect, texture);
        }
    }

    // Helper functions for Resource GUI's
    public static Vector2 CentreOfRectangle(Rect r)
    {
        return new Vector2(r.xMin + (r.width / 2f), r.yMin + (r.height / 2f));
    }

    public static Rect MoveRectangle(Rect r, Vector2 v)
    {
        r = new Rect(r.xMin + v.x, r.yMin + v.y, r.width, r.height);
        return r;
    }

    public static Rect CentreRectangle(Rect r0, Rect r1)
    {
        Vector2 c0 = CentreOfRectangle(r0);
        Vector2 c1 = CentreOfRectangle(r1);

        // Only r1 moves. If r0's centre is (50,50) and r1's is (10,10), r1 shifts by (40,40).
        Vector2 diff = c0 - c1;
        r1 = MoveRectangle(r1, diff);

        return r1;
    }

    public static Rect CentreRectangle(Vector2 cp, Rect r0)
    {
        Vector2 c0 = CentreOfRectangle(r0);
        Vector2 diff = cp - c0; 
        r0 = MoveRectangle(r0, diff);

        return r0;
    }

}
