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
    public SpriteRenderer pattern;
    public Bone2D.Slot patternSlot;
}
