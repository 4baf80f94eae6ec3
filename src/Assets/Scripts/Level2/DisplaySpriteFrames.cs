/*
 * Shows one sprite from frames, chosen by index, on the object's Image or, without one, on its
 * SpriteRenderer. Any index outside 0 to Length - 1, such as -1, clears the sprite. Only the
 * setter applies a frame; the serialized index alone changes nothing on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplaySpriteFrames : MonoBehaviour
{
    public Sprite[] frames;

    [SerializeField]
    private int m_displayIndex;

    public int displayIndex
    {
        get { return m_displayIndex; }
        set
        {
            m_displayIndex = value;
            // frames must be set before this runs. With 30 frames, a value of 30 gives null and
            // the sprite is cleared.
            Sprite frame = value >= 0 && value < frames.Length ? frames[value] : null;
            Image image = GetComponent<Image>();
            if (image)
            {
                image.sprite = frame;
            }
            else
            {
                // With no Image, the object must carry a SpriteRenderer.
                GetComponent<SpriteRenderer>().sprite = frame;
            }
        }
    }
}
