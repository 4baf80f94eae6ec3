/*
 * A drag-and-drop puzzle popup. On start, each child of Pieces gets a Piece drag handler, paired
 * by index with the outline at the same index under Toy. When a drag ends, the piece asks the
 * popup to snap it. Within snapDistance (ignoring z) it moves onto its outline, the outline is
 * hidden and a counter rises. Once every piece is placed, Finish waits 0.6 s, marks the popup
 * finished, raises onFinish with the Toy transform and closes. Closing before that raises
 * notFinish instead.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

// container/Toy holds the places (outlines), container/Pieces the pieces, child i of Pieces fits child i of Toy
public class SpellingToyPopup : BasePopUp
{
    public SpellingToyEvent onFinish = new SpellingToyEvent();
    public SpellingToyEvent notFinish = new SpellingToyEvent();
    public float snapDistance = 0.6f;

    private Transform m_toy;
    private int m_count;
    private int m_placed;
    private bool m_finished;

    protected override void OnStart()
    {
        base.OnStart();
        m_toy = container.Find("Toy");
        Transform pieces = container.Find("Pieces");
        // Pairing by index needs Toy to have at least as many children as Pieces, or GetChild
        // throws.
        m_count = pieces.childCount;
        for (int i = 0; i < m_count; i++)
        {
            Piece piece = pieces.GetChild(i).gameObject.AddComponent<Piece>();
            piece.popup = this;
            piece.place = m_toy.GetChild(i);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Finish sets m_finished before it calls Close, so a completed puzzle does not also raise
        // notFinish.
        if (!m_finished)
        {
            notFinish.Invoke(m_toy);
        }
    }

    bool TryPlace(Piece piece)
    {
        // Distance is measured in the x-y plane only. With snapDistance 0.6, a piece 0.5 right and
        // 0.4 up (0.64 away) is rejected, while 0.3 and 0.4 (0.5 away) snaps.
        Vector3 offset = piece.place.position - piece.transform.position;
        offset.z = 0;
        if (offset.magnitude > snapDistance)
        {
            return false;
        }
        piece.transform.SetParent(m_toy);
        piece.transform.DOMove(piece.place.position, 0.2f);
        piece.place.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        m_placed++;
        // Reaching the count starts the delayed finish, and the last piece's 0.2 s snap ends well
        // inside the 0.6 s wait.
        if (m_placed == m_count)
        {
            StartCoroutine(Finish());
        }
        return true;
    }

    IEnumerator Finish()
    {
        yield return new WaitForSeconds(0.6f);
        m_finished = true;
        onFinish.Invoke(m_toy);
        Close();
    }

    class Piece : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public SpellingToyPopup popup;
        public Transform place;
        private Vector3 m_start;
        private Vector3 m_offset;

        Vector3 PointerWorld(Vector2 screen)
        {
            Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
            // The depth is replaced by the piece's own z, so a drag never changes its depth.
            p.z = transform.position.z;
            return p;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Stops a running return tween so it does not fight the new drag.
            transform.DOKill();
            m_start = transform.position;
            // The offset from the press point keeps the grabbed spot under the finger instead of
            // jumping the piece's centre to it.
            m_offset = transform.position - PointerWorld(eventData.pressPosition);
            transform.SetAsLastSibling();
        }

        public void OnDrag(PointerEventData eventData)
        {
            transform.position = PointerWorld(eventData.position) + m_offset;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (popup.TryPlace(this))
            {
                // Disabling the Piece stops the event system from sending it more drag events, so
                // a placed piece is never counted twice.
                enabled = false;
            }
            else
            {
                // A missed piece eases back to where this drag began.
                transform.DOMove(m_start, 0.3f).SetEase(Ease.OutBack);
            }
        }
    }
}
