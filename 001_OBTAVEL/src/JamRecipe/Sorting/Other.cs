/*
 * An item dropped together with the fruits; tapping it only plays a voice line, and it stays where
 * it is. Init caches the components and must run before DropFromBasket. OnDestroy raises
 * OtherDestroy so the controller can remove it from the dish list.
 */
using System;
using OBTAVEL;
using UnityEngine;

namespace JamRecipe.Sorting
{
    public class Other : MonoBehaviour , ISortItem
    {
        public static Action<Other> OtherDestroy;
        
        private CircleCollider2D cc2d;
        private Rigidbody2D rb2d;
        private SpriteRenderer sr;
        
        public void Init(Sprite sprite)
        {
            cc2d = GetComponent<CircleCollider2D>();
            rb2d = GetComponent<Rigidbody2D>();
            sr = GetComponent<SpriteRenderer>();
            sr.sprite = sprite;
        }
        
        private string lastSound = string.Empty;
        public void OnTap()
        {
            if (!AudioController.IsSoundPlaying(lastSound, StreamGroup.VOICE))
            {
                AudioController.Release(StreamGroup.VOICE);
                // The integer Range excludes 137, so the clip is hp-133 to hp-136.
                lastSound = "hp-" + UnityEngine.Random.Range(133, 137);
                AudioController.PlaySound(lastSound, StreamGroup.VOICE);
            }
        }
        
        public void DropFromBasket(Vector2 force)
        {
            AudioController.PlaySound("Fruit_fall2");
            // Unlike Fruit, no random offset is added, so every Other gets the same impulse.
            rb2d.AddForce(force, ForceMode2D.Impulse);
        }

        private void OnDestroy()
        {
            OtherDestroy?.Invoke(this);
        }
    }
}
