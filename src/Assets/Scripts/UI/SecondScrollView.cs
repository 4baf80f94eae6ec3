/*
 * Pops in the child CloseBtn with a 0.4 s scale-up from zero, but only when it is inactive; if it
 * is already shown, the call does nothing.
 */
using UnityEngine;
using DG.Tweening;

public class SecondScrollView : MonoBehaviour {

    public void CloseBtnAnimation() {
        Transform closeBtn = transform.Find("CloseBtn");
        if (closeBtn.gameObject.activeSelf) return;
        closeBtn.gameObject.SetActive(true);
        closeBtn.DOKill();
        closeBtn.localScale = Vector3.zero;
        closeBtn.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
    }
}
