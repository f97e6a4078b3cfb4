/*
 * Animates the saucepan for the final steps: filling with water, sliding onto the fire and
 * stirring. StartSpoonStir loads the stirring animation paused and turns on the bubbles and a
 * 10-second colour fade of the water. After that, SpoonStir runs or pauses the spoon and its point
 * effector together. onFire records that MoveToFire has run.
 */
using DG.Tweening;
using OBTAVEL;
using UnityEngine;
using UnityEngine.UI;

namespace JamRecipe.Cooking
{
    public class Saucepan : MonoBehaviour
    {
        [HideInInspector] public bool onFire = false;

        [SerializeField] private BubbleController bubbles;
        [SerializeField] private ParticleSystem bubblePop;
        [SerializeField] private Animator water;
        private SpriteRenderer sr;

        [Header("Spoon")] [SerializeField] private Animator spoon;
        private PointEffector2D pointEffector2D;
        private BoxCollider2D tapCollider;

        public bool TapCollider
        {
            get => tapCollider.enabled;
            set => tapCollider.enabled = value;
        }

        private void Awake()
        {
            tapCollider = GetComponent<BoxCollider2D>();
            sr = water.GetComponent<SpriteRenderer>();
            pointEffector2D = spoon.GetComponent<PointEffector2D>();
            onFire = false;
        }

        public Tween MoveToFire()
        {
            onFire = true;
            return transform.DOMoveX(-0.883f, 2F);
        }

        public void AddWater()
        {
            water.Play("waterBowlSize");
        }

        public void StartSpoonStir()
        {
            spoon.Play("dragspoon");
            // Speed 0 holds the stirring animation on its frame, so it advances only while
            // SpoonStir(true) is in effect.
            spoon.speed = 0;
            bubblePop.Play();
            bubbles.gameObject.SetActive(true);
            bubbles.isActive = true;
            sr.DOColor(new Color32(231, 119, 200, 255), 10);
        }

        public void SpoonStir(bool stir)
        {
            if (stir)
            {
                spoon.speed = 1;
                // A negative force magnitude on a PointEffector2D pulls bodies in range toward the
                // spoon, and zero leaves them untouched.
                pointEffector2D.forceMagnitude = -29;
            }
            else
            {
                spoon.speed = 0;
                pointEffector2D.forceMagnitude = 0;
            }
        }
    }
}
