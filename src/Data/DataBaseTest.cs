/*
 * Asset type, creatable from the editor menu, that only holds a serialized list of level entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Environment;

namespace Data
{
    [CreateAssetMenu(menuName = "Data/Levels")]
    public class DataBaseTest : ScriptableObject
    {
        [SerializeField]
        private List<LevelInfo> gameLevels = new List<LevelInfo>();
    }
}
