/*
 * Runs the scene flow for the second level. Once the loading screen is removed, it activates the
 * game view and waits for that view's preload callback. It then drops the block layer, shows the
 * UI and starts play 1.5 seconds later. A static Instance points at the most recently awakened
 * manager, so other scripts can reach its UI controller, view controller and voice clips. Unlock
 * callbacks from the base class go to the UI controller, and finishing the level loads the Level3
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using UnityEngine.SceneManagement;

namespace Level2
{
    public class LevelPageManager : GamePageManager
    {
        public static LevelPageManager Instance;

        public ParticleSystem f4Particle;
        public ParticleSystem f5Particle;

        public ParticleSystem f6Particle;
        public ParticleSystem f7Particle;

        public GameUIController uiController;
        public GameViewController gameViewController;

        
        /// <summary>
        /// Base setup runs first. The UI and view controllers are then fetched from the base-class
        /// references, so those objects must carry this level's controller components.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            Instance = this;
            this.uiController = baseGameUIController.GetComponent<GameUIController>();
            this.gameViewController = baseGameViewController.GetComponent<GameViewController>();
        }

        protected override void Init()
        {
            
        }

        protected override int GetLevelIndex()
        {
            // Reads the namespace of this class and parses its last character, so namespace Level2
            // gives 2. Only a single trailing digit is read.
            string currentLevelName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Namespace;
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
            // Each StartGame call adds another handler. The handler removes the block layer shown
            // above once the view reports that preloading has finished.
            gameViewController.OnPreloaded += () => {
                BlockLayer.Remove(0f);
                uiController.StartCoroutine(uiController.ShowUI(0.5f));
                StartCoroutine(DelayStartGame());
            };
            gameViewController.StartPreLoad();
        }

        IEnumerator DelayStartGame()
        {
            // Play starts 1.5 seconds after preloading ends, after the UI has begun showing.
            yield return new WaitForSeconds(1.5f);
            gameViewController.StartGame();
        }

        protected override void OnUnlockContents()
        {
            uiController.UnlockToolsAndDecoras();
        }
        protected override void OnUnlockLevels()
        {
            uiController.UnlockLevels();
        }

        public override void SetLevelComplete()
        {
            SceneManager.LoadScene("Level3");
        }

        public void RandomSuprise()
        {
            // Integer Range excludes the upper bound, so r is 0, 1 or 2 and a clip plays only
            // about one call in three. keyIndex is 1 to 5 and picks one of five clips evenly.
            int r = Random.Range(0, 3);
            if (r != 1)
                return;

            int keyIndex = Random.Range(1, 6);
            switch(keyIndex)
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
