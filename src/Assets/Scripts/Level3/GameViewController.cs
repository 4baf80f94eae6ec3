/*
 * Runs the Level3 opening sequence. It records level completion, plays a voice line, and shows the
 * share button, which gets a particle burst two seconds later. It then tweens the start view into
 * place over three seconds. Two seconds after that tween ends, it swaps the start view for the
 * background and hands control to the share egg controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Level3
{
    public class GameViewController : BaseGameViewController
    {
        public Transform startView;
        public Transform backGround;

        public ShareEggController shareEggController;
        static Action po;

        public void StartGame()
        {
            UnlockManager.instance.SaveLvCompleteCount();
            AudioManager.Instance.PlaySoundEffect("Vo/17");

            LevelPageManager.Instance.uiController.ShowShareBtn();

            StartCoroutine(DelayCall(() =>
            {
                LevelPageManager.Instance.uiController.NoticeShare();
            }, 2));

            startView.transform.DOLocalMove(Vector3.zero, 3f);

            startView.transform.DOScale(Vector3.one, 3f).OnComplete(() =>
            {
                StartCoroutine(DelayCall(() =>
                {
                    backGround.gameObject.SetActive(true);
                    startView.gameObject.SetActive(false);
                    shareEggController.StartGame();
                }, 2));
            });

        }

        /// <summary>
        /// Waits delay seconds of scaled time, then runs callback.
        /// </summary>
        IEnumerator DelayCall(Action callback, float delay)
        {
            yield return new WaitForSeconds(delay);
            callback();
        }

        protected override void OnAllToolsDone()
        {
        }

        void OnAllStepDone()
        {

        }

        protected override void OnGameDone()
        {
            base.OnGameDone();
        }
    }
}
