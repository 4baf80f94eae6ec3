/*
 * Gives the logo a squash-and-stretch bounce with a button sound when it is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class LogoController : MonoBehaviour, IPointerClickHandler
{
    private float m_sc;
    
    void Start()
    {
        m_sc = 1;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Disabling this behaviour stops the event system from sending more clicks until the 0.5
        // second sequence (0.15 + 0.2 + 0.15) completes and re-enables it.
        enabled = false;
        var seq = DOTween.Sequence();
        seq
            .Append(transform.DOScale(new Vector3(m_sc + 0.05f, m_sc - 0.05f, 1), 0.15f))
            .Append(transform.DOScale(new Vector3(m_sc - 0.05f, m_sc + 0.05f, 1), 0.2f))
            .Append(transform.DOScale(new Vector3(m_sc, m_sc, 1), 0.15f)).Play()
            .OnComplete(() => { enabled = true; });
        AudioManager.Instance.PlaySoundEffect("button", 1, 0);
    }
}
