// Stand-in for the Bone2D animation runtime's Slot: shows one of its child displays and tints them.
using UnityEngine;

namespace Bone2D
{
    public class Slot : MonoBehaviour
    {
        [SerializeField] int m_displayIndex;
        [SerializeField] Color m_color = Color.white;

        // The child at that index is shown, the others hidden; -1 hides all. A collider child (a tool's target) is no display.
        public int displayIndex
        {
            get { return m_displayIndex; }
            set
            {
                m_displayIndex = value;
                for (int i = 0; i < transform.childCount; i++) if (!transform.GetChild(i).GetComponent<Collider2D>()) transform.GetChild(i).gameObject.SetActive(i == value);
            }
        }

        public Color color
        {
            get { return m_color; }
            set
            {
                m_color = value;
                for (int i = 0; i < transform.childCount; i++) SpriteFrame.Tint(transform.GetChild(i).gameObject, value);
            }
        }
    }
}
