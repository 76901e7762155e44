/*
 * Turns a click on any of five body-part buttons into a level load. Each button runs the same
 * handler, which reads the label text of the UI object the event system has selected and passes it
 * to the settings component as a level name. Listeners are added in Awake and removed in
 * OnDestroy.
 */
using Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assigment
{
    public class AssignNewLevel : MonoBehaviour
    {
        [SerializeField]
        private Button head;
        [SerializeField]
        private Button lArm;
        [SerializeField]
        private Button rArm;
        [SerializeField]
        private Button lLeg;
        [SerializeField]
        private Button rLeg;
        [SerializeField]
        private GameSettings settings;
        
        void Awake()
        {
            head.onClick.AddListener(OnBtnClick);
            lArm.onClick.AddListener(OnBtnClick);
            rArm.onClick.AddListener(OnBtnClick);
            lLeg.onClick.AddListener(OnBtnClick);
            rLeg.onClick.AddListener(OnBtnClick);
        }

        void OnDestroy()
        {
            head.onClick.RemoveListener(OnBtnClick);
            lArm.onClick.RemoveListener(OnBtnClick);
            rArm.onClick.RemoveListener(OnBtnClick);
            lLeg.onClick.RemoveListener(OnBtnClick);
            rLeg.onClick.RemoveListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            // The handler is shared, so the clicked button is found through the event system's
            // current selection; a null selection makes the click do nothing.
            GameObject go = EventSystem.current.currentSelectedGameObject;

            if (go != null)
            {
                string levelName = go.GetComponentInChildren<TextMeshProUGUI>().text;
                Debug.Log("Go: " + levelName);

                settings.LoadScene(levelName);
            }

        }
        
    }
}
