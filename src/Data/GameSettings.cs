/*
 * Holds the game state and the list of levels, and switches which level object is active. Setting
 * State raises OnStateChange. Start takes the first LevelInfo found in the scene as the current
 * level. LoadScene activates a level by name and records the previous one, and DisableLast later
 * hides that recorded level after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Environment;
using UnityEngine;

namespace Data
{
    public class GameSettings : MonoBehaviour
    {
        [SerializeField]
        private GameState state;
        [SerializeField]
        private List<LevelInfo> allLevels = new List<LevelInfo>();
        [SerializeField]
        private LevelInfo currentLevel;
        [SerializeField]
        private string lastLevel;
        public event Action<GameState> OnStateChange;

        public GameState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                OnStateChange?.Invoke(state);
            }
        }
        void Start()
        {
            currentLevel = FindObjectOfType<LevelInfo>();
            
        }

        public void NextScene()
        {
            // With the current level removed, the first entry left becomes the next level. If the
            // list is now empty, nextLevel is null, nothing is activated and currentLevel becomes
            // null.
            allLevels.Remove(currentLevel);
            LevelInfo nextLevel = allLevels.FirstOrDefault();

            nextLevel?.gameObject.SetActive(true);
            currentLevel = nextLevel;
        }

        public void LoadScene(string name)
        {
            foreach (LevelInfo item in allLevels)
            {
                // Every entry with a matching name is activated, so with duplicate names the last
                // match ends up as current.
                if (item.LevelName.Equals(name))
                {
                    lastLevel = currentLevel.LevelName;
                    item.gameObject.SetActive(true);
                    currentLevel = item;
                }
            }
        }

        public void DisableLast()
        {
            // First throws InvalidOperationException when no level carries the name stored in
            // lastLevel.
            LevelInfo last = allLevels.First((item) => item.LevelName.Equals(lastLevel));
            StartCoroutine(DisableLastPlayed(last));
        }

        private IEnumerator DisableLastPlayed(LevelInfo level)
        {
            yield return new WaitForSeconds(0.2f);
            level.gameObject.SetActive(false);
        }
    }
}
