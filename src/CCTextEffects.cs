/*
 * Recolors the per-vertex colors of a CCText mesh in place. Each modifier walks the text one
 * character at a time and skips characters at or below the space code. Every other character owns
 * four consecutive entries in text.colors, so vi moves by 4 only for visible characters. Each
 * modifier ends by assigning the edited array back to the mesh.
 */
using UnityEngine;

public sealed class CCTextMarkedColorer : CCTextModifier
{
    public Color color;
    public string beginSymbol = "[";
    public string endSymbol = "]";

    public override void Modify(CCText text)
    {
        // Only the first character of each symbol string is used; an empty symbol throws here.
        char beginChar = beginSymbol[0];
        char endChar = endSymbol[0];
        int length = text.Length;
        Color defaultColor = text.Color;
        Color[] colors = text.colors;
        Color currentColor = defaultColor;
        int vi = 0;
        for (int i = 0; i < length; ++i)
        {
            var c = text[i];
            if (c <= ' ')
                continue;
            // The opening symbol keeps the color in effect before it, and the switch applies from
            // the next character. So in "a[bc]d" the brackets, a and d get the default while b and
            // c get color; there is no nesting, so the first closing symbol returns to the
            // default.
            if (c == beginChar)
            {
                colors[vi] = currentColor;
                colors[vi + 1] = currentColor;
                colors[vi + 2] = currentColor;
                colors[vi + 3] = currentColor;
                currentColor = color;
            }
            else if (c == endChar)
            {
                currentColor = text.Color;
                colors[vi] = currentColor;
                colors[vi + 1] = currentColor;
                colors[vi + 2] = currentColor;
                colors[vi + 3] = currentColor;
            }
            else
            {
                colors[vi] = currentColor;
                colors[vi + 1] = currentColor;
                colors[vi + 2] = currentColor;
                colors[vi + 3] = currentColor;
            }
            vi += 4;
        }
        text.mesh.colors = colors;
    }
}

public sealed class CCTextRangeColorer : CCTextModifier
{
    public Color color;
    public string rangeBeginSymbol = "A";
    public string rangeEndSymbol = "Z";

    public override void Modify(CCText text)
    {
        char rangeBeginChar = rangeBeginSymbol[0];
        char rangeEndChar = rangeEndSymbol[0];
        int length = text.Length;
        Color defaultColor = text.Color;
        Color[] colors = text.colors;
        int vi = 0;
        for (int i = 0; i < length; ++i)
        {
            var c = text[i];
            if (c <= ' ')
                continue;
            // The range is inclusive by character code, so with the defaults "A" and "Z" only
            // uppercase Latin letters take color.
            if (rangeBeginChar <= c && c <= rangeEndChar)
            {
                colors[vi] = color;
                colors[vi + 1] = color;
                colors[vi + 2] = color;
                colors[vi + 3] = color;
            }
            else
            {
                colors[vi] = defaultColor;
                colors[vi + 1] = defaultColor;
                colors[vi + 2] = defaultColor;
                colors[vi + 3] = defaultColor;
            }
            vi += 4;
        }
        text.mesh.colors = colors;
    }
}

public sealed class CCTextVerticalColorer : CCTextModifier
{
    public Color topColor = Color.white;
    public Color bottomColor = Color.red;

    public override void Modify(CCText text)
    {
        float min = text.minBounds.y;
        // The reciprocal of the text height, so (y - min) * range runs from 0 at the bottom bound
        // to 1 at the top; with bounds 0 to 2, a vertex at y 1 gets 0.5.
        float range = 1.0f / (text.maxBounds.y - min);
        Vector3[] vertices = text.vertices;
        Color[] colors = text.colors;
        int length = text.Length;
        int vi = 0;
        for (int i = 0; i < length; ++i)
        {
            var c = text[i];
            if (c <= ' ')
                continue;
            Color colorBottom = Color.Lerp(bottomColor, topColor, (vertices[vi].y - min) * range);
            Color colorTop = Color.Lerp(bottomColor, topColor, (vertices[vi + 2].y - min) * range);
            colors[vi] = colorBottom;
            colors[vi + 1] = colorBottom;
            colors[vi + 2] = colorTop;
            colors[vi + 3] = colorTop;
            vi += 4;
        }
        text.mesh.colors = colors;
    }
}
