/*
 * Drives the level 1 HUD's share flow. A share click hides the two top anchor groups, opens the
 * share popup, and restores the anchors a few frames plus half a second later. NoticeShare moves a
 * particle effect onto the share button and plays it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Level1
{
    public class GameUIController : BaseGameUIController {

        public ParticleSystem small;
        
        protected override void Awake() {
            base.Awake();
        }

        public void OnShareButtonClick() {
            StartCoroutine(HideUIThenShare());
        }

        private IEnumerator HideUIThenShare() {
            transform.Find("Right_Top_Anchor").gameObject.SetActive(false);
            transform.Find("Left_Top_Anchor").gameObject.SetActive(false);
            // Waits until the current frame finishes rendering, so the anchors are already hidden
            // when the popup opens. The anchors return only after three more frames and a 0.5
            // second wait.
            yield return new WaitForEndOfFrame();
            BasePopUp.Show<SharePopUp>("SharePopUp");
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(.5f);
            transform.Find("Right_Top_Anchor").gameObject.SetActive(true);
            transform.Find("Left_Top_Anchor").gameObject.SetActive(true);
        }

        public void NoticeShare() {
            small.transform.position = btnShare.transform.position;
            small.Play();
        }
    }
}
