/*
 * Holds the tapped fruits as children and in a list, and later animates pouring them out.
 * DropFruit moves and tips the jar, then reparents the fruits to a given colander one per frame.
 * MoveBack rights the jar and returns it to its resting spot. SaveOnLoad keeps the jar alive
 * across scene loads and publishes it through the static SavedJar.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

namespace JamRecipe.Sorting
{
    public class Jar : MonoBehaviour
    {
        /// <summary>
        /// Set only by SaveOnLoad and not cleared by Destroy.
        /// </summary>
        public static Jar SavedJar { get; private set; }
        
        /// <summary>
        /// This returns the live list itself, so callers see later additions.
        /// </summary>
        public List<Fruit> Fruits 
        {
            get => fruits;
        }
        
        [SerializeField] private BoxCollider2D touchBc2d;
        [SerializeField] private GameObject shadow;
        [SerializeField] private Collider2D jarCollider;
        
        [SerializeField] private List<Fruit> fruits = new List<Fruit>();

        public void ActiveForTap()
        {
            touchBc2d.enabled = true;
        }

        public void AddFruit(Fruit fruit)
        {
            // As children, the fruits move and rotate with the jar.
            fruit.transform.parent = transform;
            fruits.Add(fruit);
        }

        public IEnumerator DropFruit(Transform colander)
        {
            touchBc2d.enabled = false;
            shadow.SetActive(false);
            yield return transform.DOMove(new Vector3(2.3f,.611f,-1f), 1.5f).SetEase(Ease.Linear).WaitForCompletion();
            AudioController.PlaySound("Fruit_fall");
            // A 235-degree turn puts the opening downward so the fruits fall out.
            yield return transform.DORotate(new Vector3(0,0,235), 1).SetEase(Ease.Linear).WaitForCompletion();
            
            for (var i = 0; i < fruits.Count; i++)
            {
                fruits[i].transform.parent = colander;
                // Each fruit is reparented on its own frame.
                yield return null;
            }
        }

        public IEnumerator MoveBack()
        {
            jarCollider.enabled = false;
            yield return transform.DORotate(new Vector3(0,0,0), 1).SetEase(Ease.Linear).WaitForCompletion();
            // The return move is not awaited; the shadow reappears when it finishes.
            transform.DOMove(new Vector3(0.665f,-.085f), 1.5f).SetEase(Ease.Linear).OnComplete(() => shadow.SetActive(true));
        }

        public void SaveOnLoad()
        {
            SavedJar = this;
            DontDestroyOnLoad(gameObject);
        }

        public void Destroy()
        {
            // Destroying the jar also destroys its child fruits, which raises Fruit.MissFruit for
            // each one.
            Destroy(gameObject);
        }
    }
}
