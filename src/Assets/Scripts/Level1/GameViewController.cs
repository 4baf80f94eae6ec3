/*
 * Starts level 1 play. It shows the share button, schedules the share notice for two seconds later
 * through DelayCall, and starts the toy egg controller. The tool-done and step-done hooks do
 * nothing here.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Level1
{
    public class GameViewController : BaseGameViewController {

        public ToyEggController toyEggController;
        
        public void StartGame() {
            LevelPageManager.Instance.uiController.ShowShareBtn();
            StartCoroutine(DelayCall(() => { LevelPageManager.Instance.uiController.NoticeShare(); }, 2f));
            toyEggController.StartGame();
        }

        /// <summary>
        /// Invokes callback once after delay seconds of scaled game time. Because it runs as a
        /// coroutine on this component, it never fires if the coroutine is stopped or the object is
        /// deactivated first.
        /// </summary>
        private IEnumerator DelayCall(Action callback, float delay) {
            yield return new WaitForSeconds(delay);
            callback.Invoke();
        }

        protected override void OnAllToolsDone()
        {
        }

        private void OnAllStepDone() {}
        protected override void OnGameDone() {
            base.OnGameDone();
        }
    }
}
