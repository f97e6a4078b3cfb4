/*
 * Runs the sorting round. Touches picked by EasyTouch can make the basket pour a batch of fruits
 * and other items into the dish, tip the dish to empty it, stop the roach, or forward the tap to
 * the item itself. The Fruit and Other static events keep the dish lists current; each tapped
 * fruit is handed to the Jar and counted. When the dish runs out of fruit, the next step is
 * chosen: reopen the basket, ask for the dish to be cleared, or, at 25 fruits, play a closing
 * clip, keep the jar across scenes and switch scene. isTapAllow blocks input during drops and the
 * ending.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using Random = UnityEngine.Random;

namespace JamRecipe.Sorting
{
    public class JamController : MonoBehaviour
    {
        [SerializeField] private Hippo hippo;
        [SerializeField] private Roach madRoach;
        [SerializeField] private BoxCollider2D trash;
        [SerializeField] private Jar jar;
        
        [Header("Basket")] 
        [SerializeField] private Transform basket;
        [SerializeField] private Transform basketDropPosition;
        [SerializeField] private Transform spawnPoint;
        private BoxCollider2D basketCollider;
        
        [Header("Fruits & Other")]
        [SerializeField] private Fruit fruitPref;
        [SerializeField] private Other otherPref;
        [SerializeField] private Sprite[] friutSprites;
        [SerializeField] private Sprite[] othersSprites;

        [Header("Dish")] 
        [SerializeField] private Transform dish;   
        [SerializeField] private Transform dishtDropPosition;   
        [SerializeField] private BoxCollider2D dishCollider;    
        
        /// <summary>
        /// Fruits are added as they spawn and removed when tapped or destroyed; reaching zero
        /// triggers the decision in FruitCount.
        /// </summary>
        [SerializeField] private List<Fruit> fruitsInDish = new List<Fruit>();
        
        private List<Other> otherInDish = new List<Other>();
        private int fruitCount;
        private Camera mainCamera;
        private bool isTapAllow;
        private bool firstGame;
        private List<int> spawnFruitCount;
        
        private void Start()
        {
            spawnFruitCount = new List<int>() {8, 8, 9};
            mainCamera = Camera.main;
            isTapAllow = false;
            basketCollider = basket.GetComponent<BoxCollider2D>();
            trash.enabled = false;
            dishCollider.enabled = false;
            fruitCount = 0;
            mainCamera.CamStartProperties();
            firstGame = true;
            StartCoroutine(nameof(StartSpeak));
        }

        /// <summary>
        /// Taps are allowed after the first line, so the basket can be tapped during the second;
        /// SpawnItems then stops this coroutine.
        /// </summary>
        private IEnumerator StartSpeak()
        {
            yield return hippo.Talk(new []{"hp-125"});
            isTapAllow = true;
            yield return hippo.Talk(new []{"hp-126", "hp-127"});
            hippo.StopTalk();
            hippo.PlayAnimation(hippo.helpPankakeHash);
        }
        
        private IEnumerator SpawnItems()
        {
            // Stopping by name works because Start launched this coroutine with the string
            // overload.
            StopCoroutine(nameof(StartSpeak));
            hippo.StopTalk();
            isTapAllow = false;
            Vector3 basketPos = basket.position;
            basketCollider.enabled = false;
            basket.DOMove(basketDropPosition.position, .5f).SetEase(Ease.InSine);
            yield return basket.DOLocalRotate(new Vector3(0,0,35), .5f).WaitForCompletion();
            
            WaitForSeconds wait = new WaitForSeconds(.1f);
            Vector2 force = new Vector2(-4.2f, 1.2f);
            // This gives 10 to 12 items, the first 8 or 9 of them fruit. From fruitCount 0: 25 <
            // 16 is false, so 8 fruits; after 8, 17 left, so 8 again; after 16, 9 left, so 9, for
            // a total of 25. Since itemsToDrop is at least 10, every batch holds at least one
            // Other.
            var itemsToDrop = Random.Range(10, 13);
            var fruitToDrop = 25 - fruitCount < 16 ?  9 : 8;
            for (int i = 0; i < itemsToDrop; i++)
            {
                if (i < fruitToDrop) 
                {
                    var fruit = Instantiate(fruitPref, spawnPoint.position, Quaternion.identity);
                    fruit.Init(friutSprites[Random.Range(0,friutSprites.Length)]);
                    fruit.DropFromBasket(force);
                    fruitsInDish.Add(fruit);
                }
                else
                {
                    var other = Instantiate(otherPref, spawnPoint.position, Quaternion.identity);
                    // Others are parented to the dish so they move and tilt with it in ClearDish.
                    other.transform.parent = dish;
                    other.Init(othersSprites[Random.Range(0,othersSprites.Length)]);
                    other.DropFromBasket(force);
                    otherInDish.Add(other);
                }
                
                yield return wait;
            }
            
            mainCamera.CamProperties(-0.6f, -0.23f, 1.45f, 1);    
            basket.DOMove(basketPos, .5f).SetEase(Ease.InSine);
            basket.DOLocalRotate(new Vector3(0,0,0), .5f);
            isTapAllow = true;
            // rndSpeak runs from 0 to 99, so the roach appears about 40% of the time, but never on
            // the first batch because rndSpeak is forced to 0 there.
            var rndSpeak = Random.Range(0, 100);
            if (firstGame)
            {
                firstGame = false;
                rndSpeak = 0;
            }
            
            if (rndSpeak >= 60)
            {
                hippo.Talk(new []{"hp-137"});
                madRoach.gameObject.SetActive(true);
                madRoach.StartMove();
            }
            else
            {
                hippo.Talk(new []{"hp-128", "hp-129"});
            }
        } 
        
        /// <summary>
        /// Moves the dish out and tilts it to -70 degrees so the items slide off. It waits until
        /// every Other has been destroyed, which empties otherInDish through OtherDestroy, then
        /// returns the dish and reopens the basket.
        /// </summary>
        private IEnumerator ClearDish()
        {
            trash.enabled = false;
            dishCollider.enabled = false;
           
            Vector3 finalPos = dish.transform.position;
            yield return dish.DOMove(dishtDropPosition.position, 1).WaitForCompletion();
            dish.DORotate(new Vector3(0,0,-70),1);
            // This waits with no timeout, so the coroutine stays here while any Other in the list
            // survives.
            yield return new WaitWhile(()=> otherInDish.Count > 0);
            dish.DORotate(new Vector3(0,0,0),1);
            yield return new WaitForSeconds(.5f);
            dish.DOMove(finalPos, 1);
            otherInDish.Clear();
            yield return new WaitForSeconds(.5f);
            
            basketCollider.enabled = true;
            hippo.Talk(new []{"hp-140", "hp-127"});
        }

        /// <summary>
        /// Called through MoveToJar for each tapped fruit, which is moved into the jar and counted.
        /// Nothing further happens until the dish holds no fruit; then the next step depends on the
        /// total and on whether Others remain.
        /// </summary>
        private void FruitCount(Fruit fruit)
        {
            if (fruit != null)
            {
                jar.AddFruit(fruit);
                fruitCount++;
                fruitsInDish.Remove(fruit);
            }

            if (fruitsInDish.Count <= 0)
            {
                // 25 equals the 8 + 8 + 9 fruits of the three batches.
                if (fruitCount >= 25)
                {
                    isTapAllow = false;
                    madRoach.StopMove();
                    AudioController.Release(StreamGroup.VOICE);
                    var clipTime = AudioController.PlaySound("hp-141",StreamGroup.VOICE);
                    // The value returned by PlaySound is passed as the delay before LoadNextLevel.
                    DelayedCallHandler.Invoke(this, LoadNextLevel, clipTime,false,false);
                }
                else
                {
                    if (otherInDish.Count <= 0)
                    {
                        basketCollider.enabled = true;
                        mainCamera.ToStartPosition(1);
                        hippo.Talk(new[] {"hp-140", "hp-127"});
                    }
                    else
                    {
                        trash.enabled = true;
                        dishCollider.enabled = true;
                        mainCamera.ToStartPosition(1);
                        hippo.Talk(new[] {"hp-139"});
                    }
                }
            }
        }

        /// <summary>
        /// A fruit destroyed without being tapped leaves the list without being counted, and this
        /// path does not run the empty-dish check in FruitCount.
        /// </summary>
        private void RemoveDestroyFruit(Fruit f)
        {
            fruitsInDish.Remove(f);
        }

        private void RemoveOther(Other o)
        {
            otherInDish.Remove(o);
        }

        private void LoadNextLevel()
        {
            // The jar and its parented fruits survive the scene switch and can be reached through
            // Jar.SavedJar.
            jar.SaveOnLoad();
            SceneLoader.SwitchToScene(Scenes.NewJamStove);
        }
        
        /// <summary>
        /// Subscriptions are paired with OnDisable so the static delegates do not keep calling a
        /// disabled controller.
        /// </summary>
        private void OnEnable()
        {
            EasyTouch.On_TouchStart += OnTouchStart;
            Fruit.MoveToJar += FruitCount;
            Fruit.MissFruit += RemoveDestroyFruit;
            Other.OtherDestroy += RemoveOther;
        }

        private void OnDisable()
        {
            EasyTouch.On_TouchStart -= OnTouchStart;
            Fruit.MoveToJar -= FruitCount;
            Fruit.MissFruit -= RemoveDestroyFruit;
            Other.OtherDestroy -= RemoveOther;
        }

        private void OnTouchStart(Gesture gesture)
        {
            // The checks run in order: roach, basket, trash or dish, then any item implementing
            // ISortItem.
            if (isTapAllow && gesture.pickedObject != null)
            {
                if (gesture.pickedObject == madRoach.gameObject)
                {
                    madRoach.OnPointerDown();
                    return;
                }
                
                if (gesture.pickedObject == basket.gameObject)
                {
                    StartCoroutine(SpawnItems());
                    return;
                }
                
                if (gesture.pickedObject == trash.gameObject ||
                    gesture.pickedObject == dishCollider.gameObject)
                {
                    StartCoroutine(ClearDish());
                    return;
                }
                
                var target = gesture.pickedObject.GetComponent<ISortItem>();
                
                if (target != null)
                    target.OnTap();
            }
        }
    }
}
