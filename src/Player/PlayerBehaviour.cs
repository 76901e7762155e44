using System;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The player: Escape raises PauseGame, and RestartPlayerPosition puts it back where it stood
    /// when the scene started.
    /// </summary>
    public class PlayerBehaviour : MonoBehaviour
    {
        public Action PauseGame;

        private Vector3 startPosition;

        void Start()
        {
            startPosition = transform.position;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PauseGame?.Invoke();
            }
        }

        public void RestartPlayerPosition()
        {
            transform.position = startPosition;
        }
    }
}
