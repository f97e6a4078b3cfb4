/*
 * Pours water into the glass twice, with a different animation for each pour, and counts the pours
 * left in waterCounter. PourWater returns the animation length for the caller to wait on.
 * PlayWaterSound plays the sound and raises OnPourWater, which the Glass uses to mark itself full.
 */
using System;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

namespace JamRecipe.Cooking
{
    public class Jug : MonoBehaviour
    {
        public static Action OnPourWater;

        public int waterCounter;
        private Animator animator;
        private BoxCollider2D tapCollider;

        private float waterPour;
        private float waterPour2;
        private string waterinGlass = "waterinGlass";
        private string waterinGlass2 = "waterinGlass2";


        public bool TapCollider
        {
            get => tapCollider.enabled;
            set => tapCollider.enabled = value;
        }

        private void Awake()
        {
            tapCollider = GetComponent<BoxCollider2D>();
            animator = GetComponent<Animator>();
            // Two pours are available, and the controller reads 0 as empty.
            waterCounter = 2;
            waterPour = Utils.GetClipLength(animator, waterinGlass);
            waterPour2 = Utils.GetClipLength(animator, waterinGlass2);
        }

        public float PourWater()
        {
            if (waterCounter == 2)
            {
                animator.Play(waterinGlass);
                waterCounter--;
                return waterPour;
            }
            
            // From 2, the first call plays the first animation and drops the count to 1. The next
            // call plays the second animation and reaches 0. At 0 nothing plays and 0 is returned,
            // so a caller waiting on the result does not wait at all.
            if (waterCounter == 1)
            {
                animator.Play(waterinGlass2);
                waterCounter--;
                return waterPour2;
            }

            return 0;
        }

        public void PlayWaterSound()
        {
            AudioController.PlaySound("water", StreamGroup.FX);
            OnPourWater.Invoke();
        }
    }
}
