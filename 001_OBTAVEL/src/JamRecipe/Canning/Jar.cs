/*
 * Holds one jar's state for the canning step: whether it is still empty, its index for picking the
 * spoon clip, and its sprite's sorting layer cached in Awake. AddJam disables the jar's collider,
 * plays jamSize on the jam Animator and returns the clip length.
 */
using UnityEngine;

namespace JamRecipe.Canning
{
    public class Jar : MonoBehaviour
    {
        /// <summary>
        /// Key into Spoon's animation table; only 0–3 exist, and other values throw
        /// KeyNotFoundException there.
        /// </summary>
        public int index;
        public string sortingLayer { get; private set; }
        public bool isEmpty;
        [SerializeField] private Animator jam;

        private BoxCollider2D bc2d;
        private static string jamSize = "jamSize";

        private void Awake()
        {
            bc2d = GetComponent<BoxCollider2D>();
            sortingLayer = GetComponent<SpriteRenderer>().sortingLayerName;
            isEmpty = true;
        }

        public float AddJam()
        {
            bc2d.enabled = false;
            jam.Play(jamSize);
            return OBTAVEL.Utils.GetClipLength(jam, jamSize);
        }

    }
}
