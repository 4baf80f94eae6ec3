/*
 * Grows a sprite by the scale fraction while it is pressed and eases it back on release. For
 * example, 0.1 gives 1.1 × baseScale over 0.15 s. Presses are ignored while the component is
 * disabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SpriteTouchScale : MonoBehaviour {
    public float scale = 0.1f;
    public float during = 0.15f;
    public Vector3 baseScale = Vector3.one;

	void Start () {
		
	}
	
    public void OnMouseDown() {
        if (enabled == true) {
            transform.DOScale(baseScale * (1 + scale), during);
        }
    }

    public void OnMouseUp() {
        if (enabled == true) {
            transform.DOScale(baseScale, during);
        }
    }
}
