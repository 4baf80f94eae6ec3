/*
 * Callers pass screen positions to Drawing during a stroke and call EndDraw when it ends; the
 * first Drawing call builds the canvas. Each call maps the point through the collider bounds into
 * texture pixels, stamps round dots along the segment from the previous point into a CPU pixel
 * array, and uploads the whole array. ClearCanvas resets the array to all-zero, transparent
 * pixels.
 */
using UnityEngine;

// A drawing canvas over its Collider2D: pen strokes go into a small texture shown by its SpriteRenderer.
public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintType
    {
        DrawLine
    }

    public PaintType paintType = PaintType.DrawLine;
    public Color penColor = Color.black;

    const int MaxSize = 256;
    const int PenRadius = 3;

    Texture2D m_Texture;
    Color32[] m_Pixels;
    Collider2D m_Area;
    bool m_Drawing;
    Vector2 m_LastPoint;

    // made at the first stroke, when the canvas has its size on screen
    void CreateCanvas()
    {
        m_Area = GetComponent<Collider2D>();
        Vector3 size = m_Area.bounds.size;
        int w = MaxSize, h = MaxSize;
        // The longer side gets MaxSize pixels and the other keeps the collider's aspect: a 4x2
        // collider gives a 256x128 texture.
        if (size.x > size.y)
            h = Mathf.Max(1, Mathf.RoundToInt(MaxSize * size.y / size.x));
        else
            w = Mathf.Max(1, Mathf.RoundToInt(MaxSize * size.x / size.y));
        m_Texture = new Texture2D(w, h);
        m_Pixels = new Color32[w * h];
        Apply();
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            // Pixels per unit are chosen so the sprite spans the collider's unscaled width, and
            // the transform's scale restores its on-screen size: 256 pixels over a 2-unit collider
            // at scale 1 gives 128.
            float ppu = w / (size.x / transform.lossyScale.x);
            sr.sprite = Sprite.Create(m_Texture, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), ppu);
        }
    }

    public void Drawing(Vector3 screenPosition)
    {
        if (m_Texture == null)
            CreateCanvas();
        Bounds b = m_Area.bounds;
        Vector3 w = Camera.main.ScreenToWorldPoint(screenPosition);
        // This is the point's fraction across the bounds times the texture size; points outside
        // the collider go out of range, and Dot clips them.
        Vector2 p = new Vector2((w.x - b.min.x) / b.size.x * m_Texture.width, (w.y - b.min.y) / b.size.y * m_Texture.height);
        // The first point of a stroke starts from itself, so it draws one dot instead of a line
        // from the previous stroke's end.
        if (!m_Drawing)
        {
            m_Drawing = true;
            m_LastPoint = p;
        }
        // dots half a radius apart join the last point to this one
        int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(m_LastPoint, p) * 2 / PenRadius));
        // For a 9-pixel move, ceil(9*2/3) gives 6 dots 1.5 pixels apart; i starts at 1 because the
        // previous point is already drawn.
        for (int i = 1; i <= steps; i++)
            Dot(Vector2.Lerp(m_LastPoint, p, (float)i / steps));
        m_LastPoint = p;
        Apply();
    }

    void Dot(Vector2 c)
    {
        Color32 color = penColor;
        int r = PenRadius;
        // Scans the square around the centre, clipped to the texture, and fills the pixels within
        // the radius; index y*width+x matches the bottom-up row order of SetPixels32.
        for (int y = Mathf.Max(0, (int)c.y - r); y <= Mathf.Min(m_Texture.height - 1, (int)c.y + r); y++)
            for (int x = Mathf.Max(0, (int)c.x - r); x <= Mathf.Min(m_Texture.width - 1, (int)c.x + r); x++)
                if ((x - c.x) * (x - c.x) + (y - c.y) * (y - c.y) <= r * r)
                    m_Pixels[y * m_Texture.width + x] = color;
    }

    public void EndDraw()
    {
        // The next Drawing call then begins a new stroke instead of joining the last point.
        m_Drawing = false;
    }

    public void ClearCanvas()
    {
        // There is nothing to clear before the first stroke has created the canvas.
        if (m_Texture == null)
            return;
        System.Array.Clear(m_Pixels, 0, m_Pixels.Length);
        m_Drawing = false;
        Apply();
    }

    void Apply()
    {
        m_Texture.SetPixels32(m_Pixels);
        m_Texture.Apply();
    }
}
