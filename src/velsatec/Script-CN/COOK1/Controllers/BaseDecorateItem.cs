using UnityEngine;

// The decorated thing of a decorate popup: what BaseDecoratePopupController changes.
public class BaseDecorateItem : MonoBehaviour
{
    public Transform stickerContainer;
    public RenderTexturePainter mainPaint;
    [Header("Background colour: a sprite, or a slot of colours")]
    public SpriteRenderer baseDisplay;
    public Bone2D.Slot colorSlot;
    [Header("Pattern: a sprite, or a slot of patterns")]
    [SerializeField]
    SpriteRenderer m_Pattern;
    public Bone2D.Slot patternSlot;

    // Set to null: no pattern shown; the renderer stays for the next one.
    public SpriteRenderer pattern
    {
        get { return m_Pattern; }
        set
        {
            if (value == null)
                m_Pattern.sprite = null;
            else
                m_Pattern = value;
        }
    }
}
