/*
 * Runs the level 1 page. It publishes itself as the static Instance used by the level's other
 * scripts and fetches the UI and view controllers from the base class references. When the loading
 * screen is removed, it blocks input, activates the game view and starts its preload. Once
 * preloading finishes, it removes the block, shows the UI and starts play. Unlock events go to the
 * UI controller, and RandomSuprise sometimes plays a praise voice line.
 */
using UnityEngine;
using System.Reflection;

namespace Level1
{
    public class LevelPageManager : GamePageManager {

        public static LevelPageManager Instance;

        public ParticleSystem clickParticle;
        public ParticleSystem toyParticle;
        [Space]
        public GameUIController uiController;
        public GameViewController gameViewController;

        protected override void Awake()
        {
            base.Awake();
            
            // Set after base.Awake, so anything reading Instance during the base Awake would still
            // see the previous value.
            Instance = this;
            
            uiController = baseGameUIController.GetComponent<GameUIController>();
            gameViewController = baseGameViewController.GetComponent<GameViewController>();
        }
        
        protected override void Init()
        {
        }

        /// <summary>
        /// Derives the level number from this class's namespace rather than from a stored field.
        /// For "Level1", Substring takes the last character "1" and int.Parse returns 1. Only that
        /// final character is read, and a non-digit there makes int.Parse throw.
        /// </summary>
        protected override int GetLevelIndex()
        {
            var currentLevelName = MethodBase.GetCurrentMethod().DeclaringType.Namespace;
            Debug.Log("currentLevelName: " + currentLevelName);
            var index = int.Parse(currentLevelName.Substring(currentLevelName.Length - 1, 1));
            return index;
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
        /// <summary>
        /// The handler is subscribed before StartPreLoad is called, so completion is seen even if
        /// preloading ends right away. Each call adds another handler to OnPreloaded.
        /// </summary>
        public void StartGame() {
            BlockLayer.Show("BlockLayer2");
            gameViewController.gameObject.SetActive(true);
            gameViewController.OnPreloaded += () => {
                BlockLayer.Remove();
                uiController.StartCoroutine(uiController.ShowUI());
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
        public void RandomSuprise () {
            // Range with integer arguments excludes the maximum. Range(0, 3) returns 0, 1 or 2, so
            // a clip plays on about one call in three.
            if (UnityEngine.Random.Range (0, 3) != 1) {
                return;
            }
            // Range(1, 6) returns 1 to 5, so each of the five clips is equally likely.
            switch (UnityEngine.Random.Range (1, 6)) {
                case 1: {
                    AudioManager.Instance.PlaySoundEffect("Vo/suprise", 1f, 0f);
                    break;
                }
                case 2:
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/itisamazing", 1f, 0f);
                    break;
                }
                case 3:
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/adorabel", 1f, 0f);
                    break;
                }
                    
                case 4:
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/awsome", 1f, 0f);
                    break;
                }
                case 5:
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/great", 1f, 0f);
                    break;
                }
            } 
        }
    }
}
