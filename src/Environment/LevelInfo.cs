using UnityEngine;

namespace Environment
{
    /// <summary>
    /// Sits on each level's root object; the level is chosen by its LevelName.
    /// </summary>
    public class LevelInfo : MonoBehaviour
    {
        [SerializeField]
        private string levelName;

        public string LevelName => levelName;
    }
}
