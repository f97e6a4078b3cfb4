/*
 * Runs the fruit-picking step. A basket tap tips the basket and pours items into the dish, one
 * every 0.1 s, each tagged "fruit" or "other" and then driven by a JamMoveOutBasket component.
 * That component writes back through the static Instance, adding to allfruit and zeroing countObj.
 * Update polls these counters every frame to return the basket and play voice lines. Once 25 fruit
 * are in Bank and IsGood is set, Update loads the JamStove scene and keeps Bank alive. DishFruit
 * and DishOver both scan the dish's children and have side effects, so calling them changes the
 * scene and is not a pure query.
 */
using DG.Tweening;
using Enums;
using System.Collections.Generic;
using UnityEngine;

public class Jam : MonoBehaviour
{
    /// <summary>
    /// Set in Start; JamMoveOutBasket reads the point lists, dish, bank and counters through it.
    /// </summary>
    public static Jam Instance;
    public List<GameObject> FruitList = new List<GameObject>();
    public List<GameObject> OtherList = new List<GameObject>();
    /// <summary>
    /// PointList[0] is where every dropped item spawns; JamMoveOutBasket tweens items to
    /// PointList[1] and then to a random spot around PointList[2].
    /// </summary>
    public List<GameObject> PointList = new List<GameObject>();
    public List<GameObject> PointToBank = new List<GameObject>();
    public GameObject basket;
    public GameObject Fruit;
    public GameObject Other;
    public GameObject Dish;
    public GameObject Bank;
    public GameObject Tarakan;
    public GameObject Bin;
    public UnityEngine.UI.Image cc;
    public bool ActiveDrop;
    public bool IsTarakanKill;
    public bool IsOther;
    public bool IsEarly;
    public bool IsGood;
    public bool IsStartSound;
    public bool IsEnd;
    /// <summary>
    /// Items dropped in the current pour: DropFruit stops at 10, Update then parks it at 11, and
    /// JamMoveOutBasket zeroes it once the dish holds no fruit.
    /// </summary>
    public int countObj;
    public int countFruit;
    /// <summary>
    /// Fruit that reached Bank, counted by JamMoveOutBasket; 25 or more with IsGood set ends the
    /// scene.
    /// </summary>
    public int allfruit;
    public enum Actions
    {
        Basket, DropFruit
    }
    public static Actions Action;
    private void Start()
    {
        CamProperties.CamSize.CamStartProperties(Camera.main);
        Instance = this;
        Action = Actions.Basket;
        IsOther = true;
        OBTAVEL.AudioController.PlaySound("hp-125");
        // Each follow-up line is queued for when the previous clip ends and is skipped once Update
        // sets IsStartSound at the end of the first full pour.
        DOVirtual.DelayedCall(OBTAVEL.Audio.LanguageAudio.GetSoundByName("hp-125").length, () =>
        {
            if (!IsStartSound)
            {
                OBTAVEL.AudioController.PlaySound("hp-126");
                DOVirtual.DelayedCall(OBTAVEL.Audio.LanguageAudio.GetSoundByName("hp-126").length, () =>
                {
                    if (!IsStartSound)
                    {
                        OBTAVEL.AudioController.PlaySound("hp-127");
                    }
                });
            }
        });
    }
    void Update()
    {
        // The branches are checked in order and only one runs per frame, so the end check wins
        // over the other three.
        if (allfruit >= 25 && IsGood)
        {
            IsGood = false;
            IsEnd = true;
            
            OBTAVEL.AudioController.PlaySound("hp-141");
            DOVirtual.DelayedCall(OBTAVEL.Audio.LanguageAudio.GetSoundByName("hp-141").length, () =>
            {
                OBTAVEL.SceneLoader.SwitchToScene(OBTAVEL.Scenes.JamStove);
                // Bank is kept across the scene load instead of being destroyed with this scene.
                DontDestroyOnLoad(Bank);
            });
        }
        else if (allfruit < 25 && IsEarly && !IsEnd)
        {
            // IsEarly is set when the dish returns, so hp-140 plays once per return while fewer
            // than 25 fruit are in Bank.
            OBTAVEL.AudioController.PlaySound("hp-140");
            IsEarly = false;
        }
        else if (countObj == 10 && allfruit < 24 && !IsEnd)
        {
            IsStartSound = true;
            basket.transform.DOLocalMove(new Vector3(1.986f, 0.985f), 0.5f).SetEase(Ease.InSine);
            basket.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).OnComplete(() => {
                ActiveDrop = true;
                DropFruit();
            });
            // Moving past 10 stops this branch from running again next frame and keeps DropFruit's
            // guard closed until countObj is reset to 0.
            countObj = 11;
            OBTAVEL.AudioController.Release(OBTAVEL.StreamGroup.VOICE);
            OBTAVEL.AudioController.PlaySound("hp-128");

            CamProperties.CamSize.CamProperties(-0.778f, -1.693f, 1.45f, 1f, false, 0);
            DOVirtual.DelayedCall(OBTAVEL.Audio.LanguageAudio.GetSoundByName("hp-128").length, () =>
             {
                OBTAVEL.AudioController.PlaySound("hp-129");
             });
        }
        else if (countFruit == 25)
        {
            // Runs once the 25th fruit has spawned and returns the basket; setting 26 makes it
            // one-shot.
            basket.transform.DOLocalMove(new Vector3(1.986f, 0.985f), 0.5f).SetEase(Ease.InSine);
            basket.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).OnComplete(() =>
            {
                ActiveDrop = true;
                DropFruit();
            });
            countFruit = 26;
        }
        // While IsOther is false, the dish is polled every frame so DishOver can start the dish
        // return as soon as the last "other" item leaves.
        if (!IsOther && !IsEnd)
        {
            DishOver();
        }
    }
    private void OnEnable()
    {
        EasyTouch.On_TouchStart += Tap;
    }
    private void OnDisable()
    {
        EasyTouch.On_TouchStart -= Tap;
    }
    void Tap(Gesture gesture)
    {
        if (gesture.pickedObject == basket)
        {
            // Taps count only while the basket is idle, the dish holds neither kind of item, and
            // fewer than 25 fruit have spawned; DishOver is skipped when DishFruit finds fruit.
            if (Action == Actions.Basket && !DishFruit() && !DishOver() && countFruit < 25)
            {
                // Switching Action blocks further basket taps until DishOver's return tween sets
                // it back to Basket.
                Action = Actions.DropFruit;
                basket.transform.DOLocalMove(new Vector3(1.368f, 1.581f), 0.5f).OnComplete(() =>
                {
                    basket.transform.DOLocalRotate(new Vector3(0, 0, 30), 0.5f).OnComplete(() =>
                    {
                        ActiveDrop = true;
                        DropFruit();
                        OBTAVEL.AudioController.PlaySound("Fruit_fall");
                    });
                }).SetEase(Ease.Linear);
            }
        }
    }
    /// <summary>
    /// Spawns one item every 0.1 s by calling itself when each delay ends, until 25 fruit exist or
    /// 10 items have dropped in this pour.
    /// </summary>
    private void DropFruit()
    {
        if (ActiveDrop && countFruit < 25 && countObj < 10)
        {
            // Each delay's completion calls DropFruit again, so the guard is rechecked before
            // every item; e.g. starting at countObj 0, the tenth item makes it 10 and the chain
            // stops.
            DOVirtual.DelayedCall(0.1f, () =>
            {
                countObj += 1;
                // Integer Random.Range excludes 10, so rolls 0–6 out of 0–9 give fruit about 70%
                // of the time.
                if (Random.Range(0, 10) <= 6)
                {
                    countFruit += 1;
                    Fruit = Instantiate(FruitList[Random.Range(0, FruitList.Count)], PointList[0].transform.position, Quaternion.identity);
                    Fruit.AddComponent<JamMoveOutBasket>();
                    // Parenting to Dish is what lets DishFruit and DishOver find the item by tag.
                    Fruit.transform.SetParent(Dish.transform);
                    Fruit.tag = "fruit";
                    Fruit.AddComponent<CircleCollider2D>();
                    Fruit.GetComponent<CircleCollider2D>().radius = Fruit.GetComponent<CircleCollider2D>().radius / 2;
                }
                else
                {
                    Other = Instantiate(OtherList[Random.Range(0, OtherList.Count)], PointList[0].transform.position, Quaternion.identity);
                    Other.AddComponent<JamMoveOutBasket>();
                    Other.transform.SetParent(Dish.transform);
                    Other.tag = "other";
                    Other.AddComponent<CircleCollider2D>();
                }
            }).OnComplete(() =>
            {
                DropFruit();
            });
        }
    }
    public bool DishFruit()
    {
        // GetComponentsInChildren includes Dish itself and every descendant; the first "fruit" tag
        // found returns true and turns the dish collider off until no fruit is left.
        for (int i = 0; i < Dish.GetComponentsInChildren<Transform>().Length; i++)
        {
            if (Dish.GetComponentsInChildren<Transform>()[i].tag == "fruit")
            {
                Dish.GetComponent<BoxCollider2D>().enabled = false;
                return true;
            }
        }
        Dish.GetComponent<BoxCollider2D>().enabled = true;
        return false;
    }
    public bool DishOver()
    {
        for (int i = 0; i < Dish.GetComponentsInChildren<Transform>().Length; i++)
        {
            if (Dish.GetComponentsInChildren<Transform>()[i].tag == "other")
            {
                return true;
            }
        }
        // Setting IsOther first makes the return tween start only once, even though Update calls
        // this method every frame.
        if (!IsOther)
        {
            IsOther = true;
            Dish.transform.DORotate(new Vector3(0, 0, 0), 1f).OnComplete(() =>
            {
                Dish.transform.DOLocalMove(new Vector3(-0.1430001f, 0.9499999f), 1f).OnComplete(() =>
                {
                    // Re-enables the bin button, arms the early-warning and end checks in Update,
                    // and allows the next basket tap.
                    Bin.transform.parent.GetComponent<ButtonBin>().IsActive = true;
                    IsEarly = true;
                    IsGood = true;
                    Action = Actions.Basket;
                });
            }).SetEase(Ease.Linear);
        }
        return false;
    }
}
