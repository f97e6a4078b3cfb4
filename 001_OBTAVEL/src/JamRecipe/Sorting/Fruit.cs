/*
 * A tappable fruit that is knocked out of the basket by a physics impulse. When tapped it plays a
 * voice clip, arcs toward a fixed point without physics, and then falls normally again. Listeners
 * hear about it through two static Action fields: MoveToJar on every tap and MissFruit whenever
 * the object is destroyed. Awake caches the collider and body, and Init must be called after
 * instantiation to assign the sprite.
 */
using System;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

namespace JamRecipe.Sorting
{
    public class Fruit : MonoBehaviour , ISortItem
    {
        public bool SetKinematic
        {
            get => rb2d.isKinematic;
            set => rb2d.isKinematic = value;
        }
        
        public static Action<Fruit> MissFruit;
        public static Action<Fruit> MoveToJar;

        private CircleCollider2D cc2d;
        private Rigidbody2D rb2d;
        private SpriteRenderer sr;

        private string lastSound;

        public void Awake()
        {
            cc2d = GetComponent<CircleCollider2D>();
            rb2d = GetComponent<Rigidbody2D>();
            lastSound = string.Empty;
        }
        
        public void Init(Sprite sprite)
        {
            sr = GetComponent<SpriteRenderer>();
            sr.sprite = sprite;
        }

        public void DropFromBasket(Vector2 force)
        {
            AudioController.PlaySound("Fruit_fall2");
            // The random offset is x in [-2, 0.5] and y in [-0.5, 1]. For example, the
            // controller's (-4.2, 1.2) plus (-1, 0.3) gives an impulse of (-5.2, 1.5).
            Vector2 randomForce = new Vector2(UnityEngine.Random.Range(-2f, .5f),
                UnityEngine.Random.Range(-.5f, 1f));
            rb2d.AddForce(force + randomForce, ForceMode2D.Impulse);
        }

        public void OnTap()
        {
            // A new clip starts only once this fruit's previous clip has stopped; lastSound begins
            // empty. The integer Range excludes its maximum, so the clip is hp-130, hp-131 or
            // hp-132.
            if (!AudioController.IsSoundPlaying(lastSound, StreamGroup.VOICE))
            {
                AudioController.Release(StreamGroup.VOICE);
                lastSound = "hp-" + UnityEngine.Random.Range(130, 133);
                AudioController.PlaySound(lastSound, StreamGroup.VOICE);
            }
            // With the collider off and the body kinematic, the tweens move the fruit without
            // physics pushing back; moving it to layer 0 takes it off its original layer.
            cc2d.enabled = false;
            cc2d.radius = .2f;
            gameObject.layer = 0;
            rb2d.isKinematic = true;

            transform.DOMoveX(-2f, .3f)
                .SetEase(Ease.OutCubic);
            // X and Y are tweened separately with different eases, which traces an arc; when the Y
            // tween ends, collision and physics are restored so the fruit drops.
            transform.DOMoveY(1f, .3f)
                .OnComplete(()=>
                {
                    cc2d.enabled = true;
                    rb2d.isKinematic = false;
                })
                .SetEase(Ease.OutBack, 2f);
           
            // The listener is notified at once, while the fruit is still flying.
            MoveToJar(this);
        }
        
        public void AddForce()
        {
            rb2d.AddForce(new Vector2(0,1), ForceMode2D.Impulse);
        }
        
        public void OnDestroy()
        {
            // This fires on every destruction, including fruits already tapped into the jar.
            MissFruit?.Invoke(this);
        }
    }
}
