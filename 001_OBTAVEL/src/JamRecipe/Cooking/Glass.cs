/*
 * Tracks whether the glass holds water. The Jug's OnPourWater event fills it, and PourWater
 * empties it and returns the length of the emptying animation so the caller can wait exactly that
 * long.
 */
using OBTAVEL;
using UnityEngine;

namespace JamRecipe.Cooking
{
    public class Glass : MonoBehaviour
    {
        private Animator animator;
        private BoxCollider2D tapCollider;
        private float waterDelay;
        private string waterbowl = "waterbowl";

        public bool isGlassFull;

        public bool TapCollider
        {
            get => tapCollider.enabled;
            set => tapCollider.enabled = value;
        }

        private void Awake()
        {
            animator = GetComponent<Animator>();
            tapCollider = GetComponent<BoxCollider2D>();
            // Read once here so PourWater can return it without looking up the clip again.
            waterDelay = Utils.GetClipLength(animator, waterbowl);
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled glass ignores pours.
            Jug.OnPourWater += AddWater;
        }

        private void OnDisable()
        {
            Jug.OnPourWater -= AddWater;
        }

        private void AddWater()
        {
            animator.Play("watersize");
            isGlassFull = true;
        }

        public float PourWater()
        {
            animator.Play(waterbowl);
            isGlassFull = false;
            return waterDelay;
        }

        public void PlayWaterSound()
        {
            AudioController.PlaySound("water2", StreamGroup.FX);
        }
    }
}
