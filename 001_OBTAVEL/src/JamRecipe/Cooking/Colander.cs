/*
 * Drives the colander through the washing and pouring steps of the jam scene. ThrowColander
 * bounces it between two rest heights and kicks each child Fruit on the way up. DropToSaucepan
 * carries it over the saucepan, tips it and hands the fruit over. The cover and the two bottom
 * objects are toggled so that fruit is held or released at the right moment, and TapCollider lets
 * the caller decide when taps on the colander count.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using JamRecipe.Sorting;
using OBTAVEL;
using UnityEngine;

namespace JamRecipe.Cooking
{
    public class Colander : MonoBehaviour
    {
        [SerializeField] private GameObject cover;
        [SerializeField] private GameObject bottomLow;
        [SerializeField] private GameObject bottomHigh;

        private Rigidbody2D rb2d;
        private BoxCollider2D tapCollider;
        
        public bool TapCollider
        {
            get => tapCollider.enabled;
            set => tapCollider.enabled = value;
        }
        
        private void Awake()
        {
            rb2d = GetComponent<Rigidbody2D>();
            tapCollider = GetComponent<BoxCollider2D>();
        }

        /// <summary>
        /// Opens the top and swaps to the low bottom, so fruit can leave through the open cover
        /// while still resting on the low floor.
        /// </summary>
        public void OpenCover()
        {
            cover.SetActive(false);
            bottomLow.SetActive(true);
            bottomHigh.SetActive(false);
        }


        public void CloseCover()
        {
            cover.SetActive(true);
        }

        /// <summary>
        /// The washing bounce: each tap moves the colander between its low and high rest heights,
        /// tossing the fruit up on the way up. The high bottom keeps the fruit inside meanwhile.
        /// </summary>
        public void ThrowColander()
        {
            AudioController.PlaySound("plop", StreamGroup.FX);
            bottomHigh.SetActive(true);
            // The rest heights are -0.258 and 0.268. At -0.258 a tap lifts the colander and pushes
            // each fruit; at 0.268 a tap lowers it. During the 0.1 s tween the height lies between
            // the two, so a tap then only plays the sound.
            if (transform.position.y <= -0.258f)
            {
                transform.DOMoveY(0.268f, 0.1f);
                foreach (Fruit fruit in GetComponentsInChildren<Fruit>())
                {
                    fruit.AddForce();
                }
            }
            else if (transform.position.y >= 0.268f)
            {
                transform.DOMoveY(-0.258f, 0.1f);
            }
        }

        public IEnumerator DropToSaucepan(List<Fruit> fruits, Transform saucepan)
        {
            yield return transform.DOMove(new Vector3(0.75f, 1.48f, 0), 1f).SetEase(Ease.Linear).WaitForCompletion();
            yield return transform.DOMove(new Vector3(-2.841f, 1.809f, 0), 1.5f).SetEase(Ease.Linear)
                .WaitForCompletion();

            OpenCover();
            transform.DORotate(new Vector3(0, 180, -10), 1f);
            yield return new WaitForSeconds(0.5f);

            AudioController.PlaySound("Fruit_fall", StreamGroup.FX);

            // Null fruit entries are skipped, and each remaining fruit is reparented to the
            // saucepan, one per frame.
            for (int i = 0; i < fruits.Count; i++)
            {
                if (fruits[i] != null)
                {
                    fruits[i].transform.parent = saucepan.transform;
                }

                yield return null;
            }

            yield return new WaitForSeconds(2f);

            // Removing the low bottom after the 2 s pause lets anything still inside fall out
            // before the final tilt.
            bottomLow.SetActive(false);
            yield return transform.DORotate(new Vector3(0, 180, -82), 1f).SetEase(Ease.Linear).WaitForCompletion();

            // Returns the colander to the washing rest height. This last move is not awaited, so
            // the coroutine ends as the move starts.
            transform.DOMove(new Vector3(2.583f, -0.258f, -1), 2f).SetEase(Ease.Linear).WaitForCompletion();
        }
    }
}
