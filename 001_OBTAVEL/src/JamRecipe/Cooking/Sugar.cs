/*
 * Plays the sugar-pouring animation on each AddSugar call and returns the clip length, read once
 * in Awake. The caller can then wait until the animation ends before moving on.
 */
using OBTAVEL;
using UnityEngine;

namespace JamRecipe.Cooking
{
    public class Sugar : MonoBehaviour
    {
        [SerializeField] private Animator animator;

        private BoxCollider2D tapCollider;
        private float sugarInBowlDelay;
        private string sugarInBowl = "sugarinBowl";

        public bool TapCollider
        {
            get => tapCollider.enabled;
            set => tapCollider.enabled = value;
        }

        private void Awake()
        {
            tapCollider = GetComponent<BoxCollider2D>();
            sugarInBowlDelay = Utils.GetClipLength(animator, sugarInBowl);
        }

        public float AddSugar()
        {
            animator.Play(sugarInBowl);
            return sugarInBowlDelay;
        }
    }
}
