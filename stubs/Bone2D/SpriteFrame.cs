// Stand-in for the Bone2D animation runtime's SpriteFrame: a display whose color tints its SpriteRenderer or Image.
using UnityEngine;
using UnityEngine.UI;

namespace Bone2D
{
    public class SpriteFrame : MonoBehaviour
    {
        public Color color
        {
            get
            {
                var sr = GetComponent<SpriteRenderer>();
                if (sr) return sr.color;
                var image = GetComponent<Image>();
                return image ? image.color : Color.white;
            }
            set { Tint(gameObject, value); }
        }

        internal static void Tint(GameObject go, Color c)
        {
            var sr = go.GetComponent<SpriteRenderer>();
            if (sr) sr.color = c;
            else
            {
                var image = go.GetComponent<Image>();
                if (image) image.color = c;
            }
        }
    }
}
