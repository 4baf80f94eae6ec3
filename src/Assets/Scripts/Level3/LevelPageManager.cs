/*
 * Manages the Level3 scene. Once loading is removed, it activates the game view. When that view
 * reports preloading done, it removes the block layer, shows the UI and starts the game at once.
 * The static Instance, set in Awake, gives ShareEgg and GameViewController access to the click
 * particle, the UI controller and the RandomSuprise voice lines. Unlock callbacks go to the UI
 * controller.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Level3
{
    public class LevelPageManager : GamePageManager
    {
        public static LevelPageManager Instance;

        public ParticleSystem clickParticle;
        public ParticleSystem toyParticle;

        [Space]
        public GameUIController uiController;
        public GameViewController gameViewController;

        /// <summary>
        /// Controllers are taken from the base-class references, so those objects must carry the
        /// Level3 component types.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            uiController = baseGameUIController.GetComponent<GameUIController>();
            gameViewController = baseGameViewController.GetComponent<GameViewController>();
        }

        protected override void Init()
        {

        }

        protected override int GetLevelIndex()
        {
            // Parses the last character of the namespace, so Level3 gives 3.
            string currentLevelName = MethodBase.GetCurrentMethod().DeclaringType.Namespace;
            Debug.Log("currentLevelName: " + currentLevelName);
            int levelIndex = int.Parse(currentLevelName.Substring(currentLevelName.Length - 1, 1));
            return levelIndex;
        }

        protected override void PreLoadComplete()
        {
            base.PreLoadComplete();
        }

        protected override void OnLoadingRemoved()
        {
            base.OnLoadingRemoved();

            StartGame();
        }

        public void StartGame()
        {
            BlockLayer.Show("BlockLayer2");
            gameViewController.gameObject.SetActive(true);
            // A handler is added on each StartGame call. The game starts inside the same callback,
            // with no delay.
            gameViewController.OnPreloaded += () =>
            {
                BlockLayer.Remove(0);
                uiController.StartCoroutine(uiController.ShowUI(0.5f));
                gameViewController.StartGame();
            };

            gameViewController.StartPreLoad();
        }

        protected override void OnUnlockContents()
        {
            uiController.UnlockToolsAndDecoras();
        }

        protected override void OnUnlockLevels()
        {
            uiController.UnlockLevels();
        }

        public void RandomSuprise()
        {
            // Plays only when the roll from 0 to 2 is 1, about one call in three. ran then picks
            // one of five clips evenly.
            if (Random.Range(0, 3) != 1)
                return;

            int ran = Random.Range(1, 6);

            switch (ran)
            {
                case 1:
                    AudioManager.Instance.PlaySoundEffect("Vo/suprise");
                    break;
                case 2:
                    AudioManager.Instance.PlaySoundEffect("Vo/itisamazing");
                    break;
                case 3:
                    AudioManager.Instance.PlaySoundEffect("Vo/adorabel");
                    break;
                case 4:
                    AudioManager.Instance.PlaySoundEffect("Vo/awsome");
                    break;
                case 5:
                    AudioManager.Instance.PlaySoundEffect("Vo/great");
                    break;
            }
        }
    }
}
