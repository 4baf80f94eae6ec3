/*
 * Runs a two-choice game selection screen. StartGame shows the panel and slides two buttons
 * outward, after which they bob up and down and accept clicks. SelectGame plays a sound and starts
 * a coroutine that makes both buttons non-interactable, stops their tweens and plays a particle
 * effect at the chosen button. One second later, the coroutine hides the panel and activates and
 * starts either the cook game (index 0) or the machine game (any other index).
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

namespace Level2
{
    public class GameViewController : BaseGameViewController
    {
        public CookGame cookGame;
        public MachineGame machineGame;

        public RectTransform selectPanel;

        public RectTransform leftButton;
        public RectTransform rightButton;

        public ParticleSystem chooseParticle;


        protected override void OnAllToolsDone()
        {
        }

        public void StartGame()
        {
            selectPanel.gameObject.SetActive(true);

            // Clicks are blocked while the button slides out, and raycasts come back on only when
            // the slide ends.
            leftButton.GetComponent<Image>().raycastTarget = false;
            leftButton.DOAnchorPosX(-156, 1.5f, false).SetEase(Ease.Linear).OnComplete(() => {
                // The yoyo loops forever (-1) until DOKill in DelayStartGame stops it.
                leftButton.DOAnchorPosY(30, 1.0f, false).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).SetAutoKill(false);
                leftButton.GetComponent<Image>().raycastTarget = true;
            });

            rightButton.GetComponent<Image>().raycastTarget = false;
            rightButton.DOAnchorPosX(156, 1.5f, false).SetEase(Ease.Linear).OnComplete(() => {
                rightButton.DOAnchorPosY(30, 1.0f, false).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).SetAutoKill(false);
                rightButton.GetComponent<Image>().raycastTarget = true;
            });
        }
        public void SelectGame(int index)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/ball_chosen");
            StartCoroutine(DelayStartGame(index));
        }

        IEnumerator DelayStartGame(int index)
        {
            leftButton.GetComponent<Button>().interactable = false;
            rightButton.GetComponent<Button>().interactable = false;

            // DOKill targets the transform, which is the same object as the RectTransform the
            // tweens were started on, so the bobbing stops.
            leftButton.transform.DOKill();
            rightButton.transform.DOKill();

            // Any index other than 0 is treated as the right button.
            if(index == 0)
            {
                chooseParticle.transform.position = leftButton.transform.position;
                chooseParticle.Play();
            }
            else
            {
                chooseParticle.transform.position = rightButton.transform.position;
                chooseParticle.Play();
            }

            yield return new WaitForSeconds(1f);

            if (index == 0)
            {
                cookGame.gameObject.SetActive(true);
                selectPanel.gameObject.SetActive(false);

                cookGame.StartGame();
            }
            else
            {
                machineGame.gameObject.SetActive(true);
                selectPanel.gameObject.SetActive(false);

                machineGame.StartGame();
            }
        }
    }
}
