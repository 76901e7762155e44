/*
 * Shows a body-part slot on a UI checklist and swaps its image when a sprite is assigned to that
 * part. Callers invoke the ChangeAssigment delegate with a sprite and a body part. Awake
 * subscribes Assign to it and OnDestroy removes it, so Assign runs only between those two calls.
 * Assign records the sprite, activates the matching slot and hands the slot to ChangeSprite.
 */
using System;
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assigment
{
    public enum PlayerBodyList
    {
        Head,
        LArm,
        RArm,
        LLeg,
        RLeg,
    }

    public class CheckListBehaviour : MonoBehaviour
    {
        /// <summary>
        /// A public field, so outside code can also add its own handlers or replace the delegate.
        /// </summary>
        public Action<Sprite, PlayerBodyList> ChangeAssigment;
        
        [SerializeField] 
        private Transform assigmentList;
        [SerializeField] 
        private RectTransform head;
        [SerializeField] 
        private RectTransform lLeg;
        [SerializeField] 
        private RectTransform rLeg;
        [SerializeField] 
        private RectTransform lArm;
        [SerializeField] 
        private RectTransform rArm;
        [SerializeField] 
        private Sprite otherSprite;

        private void Awake()
        {
            ChangeAssigment += Assign;
        }

        private void OnDestroy()
        {
            ChangeAssigment -= Assign;
        }

        private void Assign(Sprite sprite, PlayerBodyList itemId)
        {
            // Overwrites the serialized sprite with the latest one assigned, whatever the part.
            otherSprite = sprite;
            
            switch (itemId)
            {
                case PlayerBodyList.Head:
                    head.gameObject.SetActive(true);
                    ChangeSprite(sprite, head);
                    break;
                case PlayerBodyList.LArm:
                    lArm.gameObject.SetActive(true);
                    ChangeSprite(sprite, lArm);
                    break;
                case PlayerBodyList.RArm:
                    rArm.gameObject.SetActive(true);
                    ChangeSprite(sprite, rArm);
                    break;
                case PlayerBodyList.LLeg:
                    lLeg.gameObject.SetActive(true);
                    ChangeSprite(sprite, lLeg);
                    break;
                case PlayerBodyList.RLeg:
                    rLeg.gameObject.SetActive(true);
                    ChangeSprite(sprite, rLeg);
                    break;
                default:
                    // Reached only for values cast to PlayerBodyList that are outside its five
                    // named members.
                    throw new ArgumentOutOfRangeException(nameof(itemId), itemId, null);
            }
        }

        private void ChangeSprite(Sprite sprite, Component objectToChange)
        {
            // The slot was already activated, so a slot outside the BodyPart layer becomes visible
            // but keeps its previous image.
            if (objectToChange.gameObject.layer.Equals(LayerMask.NameToLayer("BodyPart"))) 
            {
                objectToChange.GetComponent<Image>().sprite = sprite;
            }
        }
    }
}
