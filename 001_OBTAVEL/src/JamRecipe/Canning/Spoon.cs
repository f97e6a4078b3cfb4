/*
 * Plays the spoon pour for a given jar. PourJam starts a coroutine that moves the spoon's sprites
 * onto the jar's sorting layer and plays the clip chosen by the jar's index. The coroutine then
 * waits until NextStep is called, plays the spill sound and fills the jar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JamRecipe.Canning
{
    public class Spoon : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer[] sr;
        [SerializeField] private Animator animator;

        private Dictionary<int, string> jamAnimation = new Dictionary<int, string>
            {   { 0, "spoonJam"},
                { 1, "spoonJam1"},
                { 2, "spoonJam2"},
                { 3, "spoonJam3"}};

        bool next;
        private void Awake()
        {
            next = false;
        }

        public void SetSortingLayer(string sortingLayer)
        {
            // Only the first three renderers change, so sr needs at least three entries.
            for (int i = 0; i < 3; ++i)
                sr[i].sortingLayerName = sortingLayer;
        }

        public float PourJam(Jar jar)
        {
            StartCoroutine(PourJamroutine(jar));
            // Returns the clip length at once while the coroutine keeps running.
            return OBTAVEL.Utils.GetClipLength(animator, jamAnimation[jar.index]);
        }
        public IEnumerator PourJamroutine(Jar jar)
        {
            SetSortingLayer(jar.sortingLayer);
            animator.Play(jamAnimation[jar.index]);

            yield return new WaitUntil(() => next);
            OBTAVEL.AudioController.PlaySound("spill 1");
            // Reset so the next pour waits for its own NextStep call.
            next = false;
            jar.AddJam();
            yield break;
        }
        public void NextStep()
        {
            next = true;
        }


    }
}
