/*
 * Drives the menu panels and the time scale around the game loop. Awake wires the buttons and the
 * levelEnd action. Start subscribes to state changes, freezes time and hides the level and player
 * for the intro until TurnOffIntro runs. Play and Continue resume time and set Running, while
 * pause and level end freeze time and show the pause panel. The shared restart/end button restarts
 * after a death and quits otherwise, and its label follows each state change.
 */
using System;
using Data;
using Player;
using UnityEngine;
using UnityEngine.UI;

namespace Environment
{
    public class MenuBehaviour : MonoBehaviour
    {
        [SerializeField]
        private PlayerBehaviour player;
        [SerializeField]
        private SpriteRenderer playerRenderer;
        
        [SerializeField]
        private LevelInfo level;

        [SerializeField]
        private Button playBtn;
        [SerializeField]
        private Button restartEndBtn;
        [SerializeField]
        private Button continueBtn;

        [SerializeField]
        private Button nextBtn;

        [SerializeField]
        private GameObject gamePlay;
        [SerializeField]
        private GameObject pause;
        [SerializeField]
        private GameObject end;
        [SerializeField]
        private GameSettings settings;
        [SerializeField]
        private GameState lastState;

        /// <summary>
        /// A public delegate so pickup objects can invoke it; Awake adds OnLevelEnd to it.
        /// </summary>
        public Action levelEnd;
        
        void Awake()
        {
            playBtn.onClick.AddListener(OnPlay);
            restartEndBtn.onClick.AddListener(OnRestartExit);
            continueBtn.onClick.AddListener(OnContinue);
            nextBtn.onClick.AddListener(OnNextLevel);
           levelEnd += OnLevelEnd;
        }

        void Start()
        {
            if (settings == null)
            {
                throw new MissingComponentException("There is no component in " + name);
            }

            settings.OnStateChange += ChangeGameState;

            // The player found in the scene replaces any reference set in the inspector.
            player = FindObjectOfType<PlayerBehaviour>();
            // Time stays frozen until Play, Continue or Next sets the scale back to 1.
            Time.timeScale = 0;
            nextBtn.gameObject.SetActive(false);
            
            Initialize(true);
        }

        void OnDestroy()
        {
            playBtn.onClick.RemoveListener(OnPlay);
            restartEndBtn.onClick.RemoveListener(OnRestartExit);
            continueBtn.onClick.RemoveListener(OnContinue);
            nextBtn.onClick.RemoveListener(OnNextLevel);
            player.PauseGame -= OnPause;
            levelEnd -= OnLevelEnd;
            settings.OnStateChange -= ChangeGameState;
        }

        private void ChangeGameState(GameState state)
        {
            // Recorded so that OnRestartExit can choose between restarting and quitting.
            lastState = state;
            if (state.Equals(GameState.Dead))
            {
                restartEndBtn.GetComponent<TMPro.TextMeshPro>().text = "restart";
                return;
            }

            restartEndBtn.GetComponent<TMPro.TextMeshPro>().text = "end";
        }
        
        private void Initialize(bool intro)
        {
            // Removing before adding keeps a single OnPause subscription, since Initialize runs
            // from both Start and TurnOffIntro.
            player.PauseGame -= OnPause;
            player.PauseGame += OnPause;
            pause.SetActive(false);
            end.SetActive(false);
            
            if (intro)
            {
                level.gameObject.SetActive(false);
                playerRenderer.enabled = false;
            }
            
        }


        private void OnContinue()
        {
            Time.timeScale = 1;
            settings.State = GameState.Running;
            playerRenderer.enabled = true;
            pause.SetActive(false);
            end.SetActive(false);
            gamePlay.SetActive(true);
        }

        private void OnRestartExit()
        {
            if (lastState.Equals(GameState.Dead))
            {
                player.RestartPlayerPosition();
                // After a death the player is moved back and play resumes through the same path as
                // the Play button.
                OnPlay();
            }
            else
            {
                // Any state other than Dead quits the application.
                Application.Quit();
            }
        }
        
        private void OnPlay()
        {
            Time.timeScale = 1;
            player.gameObject.SetActive(true);
            settings.State = GameState.Running;
            gamePlay.SetActive(true);
            end.SetActive(false);
            pause.SetActive(false);
            playBtn.gameObject.SetActive(false);
        }

        private void OnPause()
        {
            gamePlay.SetActive(false);
            playerRenderer.enabled = false;
            end.SetActive(false);
            Time.timeScale = 0;
            settings.State = GameState.Paused;
            pause.SetActive(true);
        }

        private void OnLevelEnd()
        {
            // Level end reuses the pause screen but swaps Continue for Next, so the player can
            // only move on.
            OnPause();
            continueBtn.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(true);
        }

        public void TurnOffIntro(GameObject intro)
        {
            intro.SetActive(false);
            level.gameObject.SetActive(true);
            Initialize(false);
            gamePlay.SetActive(true);
            playBtn.gameObject.SetActive(true);
            playerRenderer.enabled = true;
        }

        private void OnNextLevel()
        {
            // Continue sets the time scale back to 1 first, so the delayed hide in DisableLast can
            // run on scaled time. The Continue button is restored for later pauses.
            OnContinue();
            continueBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(false);
            settings.DisableLast();
        }
    }
}
