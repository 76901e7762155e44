using System.Collections;
using Environment;
using Player;
using Assigment;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// Any pickup that ends the level when the player touches it. On trigger contact from an object
    /// with PlayerBehaviour, it fires the menu's level-end action and sends its sprite and body
    /// part to both checklist components. It then sets the LevelEnd state and destroys itself after
    /// a short delay.
    /// </summary>
    public class ObjectToPick : MonoBehaviour
    {
        [SerializeField]
        private PlayerBodyList playerBodyPart;   
        [SerializeField]
        private Sprite objectSprite;
        [SerializeField]
        private CheckListBehaviour checkList;
        [SerializeField]
        private CheckListBehaviour playerTip;
        [SerializeField]
        private GameSettings settings; 
        [SerializeField]
        private MenuBehaviour menu;

        /// <summary>
        /// Both checklist references are required; a missing one throws as soon as the object
        /// wakes.
        /// </summary>
        void Awake()
        {
            if (checkList == null)
            {
                throw new MissingComponentException("There is no object in " + name);
            }

            if (playerTip == null)
            {
                throw new MissingComponentException("There is no object in " + name);
            }
        }

        void Start()
        {
            // The sprite set in the inspector is replaced by the renderer's sprite at Start.
            objectSprite = GetComponent<SpriteRenderer>().sprite;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.GetComponent<PlayerBehaviour>() != null)
            {
                menu.levelEnd?.Invoke();
                checkList.ChangeAssigment?.Invoke(objectSprite, playerBodyPart);
                playerTip.ChangeAssigment?.Invoke(objectSprite, playerBodyPart);
                settings.State = GameState.LevelEnd;
                StartCoroutine(DisableItem());

            }
        }

        private IEnumerator DisableItem()
        {
            yield return new WaitForSeconds(0.2f);
            Destroy(gameObject);
        }
    }
}
