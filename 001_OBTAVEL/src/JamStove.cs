/*
 * Runs a step-by-step jam-making scene: taps, swipes and timed tweens move a single static Action
 * value through the jar, valve, colander, sugar, water, fire, stirring and timer steps. Tap and
 * Swipe are fed by EasyTouch events and only act when Action matches their step. Long animations
 * set Action to None and restore the next step from their completion callbacks, so early taps do
 * nothing. FruitBank and FruitBowl share the startPos flag and move the step on once their
 * containers are empty. The final timer loads the next scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;
using Random = UnityEngine.Random;
using OBTAVEL.Audio;
using CamProperties;

public class JamStove : MonoBehaviour
{
    #region Обьекты

    /// <summary>
    /// Set in Awake to the most recently woken instance, so other code reaches this scene's stove
    /// through it.
    /// </summary>
    public static JamStove Instance;

    public GameObject Bank;
    public GameObject Water;
    public GameObject Valve;
    public GameObject Colander;
    public GameObject ColanderUp;
    public GameObject ColanderHelp;
    public GameObject Sugar;
    public GameObject Glass;
    public GameObject Jug;
    public GameObject WaterSizeBowl;
    public GameObject BubllesGameObject;
    public GameObject Spoon;
    public GameObject Fire;
    public GameObject Bowl;
    public GameObject Hour;
    public GameObject Minutes;
    public GameObject Secund;
    public GameObject InstBubble;
    public GameObject TimerHour;
    public GameObject BubblePop;
    public Animator SugarSpoon;
    #endregion

    #region Variables

    [HideInInspector]
    public bool startPos;

    [HideInInspector]
    public bool colanderStart;

    [HideInInspector]
    public bool fruitColander;

    [HideInInspector]
    public bool IsBubble;

    /// <summary>
    /// Static, so its value would carry over from an earlier load; Start sets it back to zero.
    /// </summary>
    public static int countSugar;
    public static int countWater;
    /// <summary>
    /// Created in Start, so nothing may add to it before Start has run; FruitColorBowl fades and
    /// destroys every entry.
    /// </summary>
    public static List<GameObject> FruitList;

    /// <summary>
    /// One-shot guard for FruitColorBowl: 0 lets the fade run, and after the first call it stays 1.
    /// </summary>
    private int countFruitColor;

    /// <summary>
    /// Steps in the order they happen; None is the locked state while a tween is running.
    /// </summary>
    public enum Actions { Bank, Valve, Colander, ValveEnd, ColanderInBowl, Sugar, WaterInBowl, Water, Fire, Drag, Timer, None }
    /// <summary>
    /// Start sets Action to Bank on every load, which makes the jar the first step.
    /// </summary>
    public static Actions Action;


    #endregion

    #region Class methods

    void Awake()
    {
        Instance = this;

        // Replaces any Bank set in the Inspector with the object tagged "bank" and puts it at its
        // start position.
        Bank = GameObject.FindWithTag("bank");
        Bank.transform.position = new Vector3(0.665f, -0.085f, -1);
    }

    void Start()
    {
        OBTAVEL.AudioController.PlaySound("hp-142", StreamGroup.FX, 1f);

        // Waits for the length of the first clip so the second clip plays right after it.
        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-142").length, () =>
        {
            OBTAVEL.AudioController.PlaySound("hp-143", StreamGroup.FX, 1f);
        });
        // The statics survive scene reloads, so they are reset here on every load.
        FruitList = new List<GameObject>();
        Action = Actions.Bank;
        countSugar = 0;
        countWater = 0;

        CamSize.CamStartProperties(Camera.main);
        CamSize.CamProperties(2f, 2f, Pos.X);
    }


    void Update()
    {
        MouseDownDEtection();
    }

    void OnEnable()
    {
        // EasyTouch's events are static, so each subscription here is matched by the removal in
        // OnDisable; otherwise a destroyed stove would still get gestures.
        EasyTouch.On_TouchStart += Tap;
        EasyTouch.On_Swipe += Swipe;
    }

    void OnDisable()
    {
        EasyTouch.On_TouchStart -= Tap;
        EasyTouch.On_Swipe -= Swipe;
    }
    void Tap(Gesture gesture)
    {
        print(Action);
        print(gesture.pickedObject);
        if (gesture.pickedObject == Bank && Action == Actions.Bank)
        {
            // FruitBank sets Valve once the jar is back, so taps while it tips or returns do nothing.
            Action = Actions.None;
            // The jar moves right over 2 s, then tips to 245° so its fruit falls out.
            Bank.transform.DOMove(new Vector3(2.3f, 0.611f, -1), 2).OnComplete(() =>
            {
                Bank.transform.DORotate(new Vector3(0, 0, 245), 1).SetEase(Ease.OutElastic);
                GetComponent<AudioSource>().Play();
            }).SetEase(Ease.OutElastic);

        }

        if (gesture.pickedObject == Valve && Action == Actions.Valve)
        {
            Action = Actions.None;
            // The valve turns to 180° over 1 s, and only then do the water and the Colander step
            // begin.
            Valve.transform.DORotate(new Vector3(0, 0, 180), 1)
                .OnComplete(() =>
                {
                    GetComponent<AudioSource>().clip = LanguageAudio.GetSoundByName("tap");
                    GetComponent<AudioSource>().Play();
                OBTAVEL.AudioController.PlaySound("hp-145", StreamGroup.FX, 1f);

                Action = Actions.Colander;
                    Water.SetActive(true);
                    Colander.transform.DOMoveX(3.06f, 1);
            });
        }
        
        // Runs on any tap while Action is Colander, whatever was picked. Each tap flips the
        // colander between y = -0.258 and y = 0.268. A tap during the 0.1 s move matches neither
        // bound and only plays the sound.
        if (Action == Actions.Colander)
        {
            GetComponent<AudioSource>().clip = LanguageAudio.GetSoundByName("plop");
            GetComponent<AudioSource>().Play();
            ColanderUp.SetActive(true);
            if (Colander.transform.position.y <= -0.258f)
            {
                Colander.transform.DOMoveY(0.268f, 0.1f);
                // Going up, fruit under the colander gets an upward speed of 5; going down it gets
                // -2.
                FruitColander(5);
            }
            else if(Colander.transform.position.y >= 0.268f)
            {
                Colander.transform.DOMoveY(-0.258f, 0.1f);
                FruitColander(-2);
            }

            // Every tap schedules another 10 s callback, and colanderStart lets only the first one
            // that fires end the rinse.
            DOVirtual.DelayedCall(10, () =>
            {
                if (!colanderStart)
                {
                    OBTAVEL.AudioController.PlaySound("hp-146", StreamGroup.FX, 1f);

                    colanderStart = true;
                    Colander.transform.DOMoveX(2.426f, 1);
                    Colander.transform.DOMoveY(-0.258f, 0.1f);
                    Action = Actions.ValveEnd;
                }
            });


        }
        if (gesture.pickedObject == Valve && Action == Actions.ValveEnd)
        {
            Action = Actions.None;
            GetComponent<AudioSource>().clip = LanguageAudio.GetSoundByName("tap");
            GetComponent<AudioSource>().Play();
            Valve.transform.DORotate(new Vector3(0, 0, 0), 1).OnComplete(() =>
            {
                // Turning looping off lets the water's current audio and particle cycles finish
                // instead of cutting them off.
                Water.GetComponent<AudioSource>().loop = false;
                Water.GetComponent<ParticleSystem>().loop = false;
                Action = Actions.ColanderInBowl;
                OBTAVEL.AudioController.PlaySound("hp-147", StreamGroup.FX, 1f);
            });
        }
        if (gesture.pickedObject == Colander && Action == Actions.ColanderInBowl)
        {
            // FruitBowl sets Sugar once the colander is back.
            Action = Actions.None;

            // Moves the camera toward the bowl before the colander is carried there.
            CamSize.CamProperties(-3.3f, 0.7f, 2.5f, 1, false);

                print("ddd");
            Colander.transform.DOMove(new Vector3(0.75f, 1.48f, -1), 1).OnComplete(() =>
            {
                Colander.transform.DOMove(new Vector3(-2.841f, 1.809f, -1), 1.5f).OnComplete(() =>
                {
                    // With the helper collider off and the colander turned 180° on Y and tilted,
                    // the fruit can fall into the bowl.
                    ColanderHelp.GetComponent<PolygonCollider2D>().enabled = false;
                    ColanderUp.SetActive(false);
                    fruitColander = true;
                    Colander.transform.DORotate(new Vector3(0, 180, 350), 1);
                    GetComponent<AudioSource>().clip = LanguageAudio.GetSoundByName("Fruit_fall");
                    GetComponent<AudioSource>().Play();
                });

            }).SetEase(Ease.OutElastic);


        }

        // Action stays Sugar here, so each tap plays the spoon animation again.
        if (gesture.pickedObject == Sugar && Action == Actions.Sugar)
        {
            SugarSpoon.Play("sugarinBowl");
        }

        if (gesture.pickedObject == Glass || gesture.pickedObject == Jug)
        {
            if(Action == Actions.WaterInBowl)
            {
                // countWater picks the clip: 0 plays the first pour, 1 the second, and any other
                // value plays nothing.
                if (countWater == 0)
                {
                    Jug.GetComponent<Animator>().Play("waterinGlass");
                }
                else if (countWater == 1)
                {
                    Jug.GetComponent<Animator>().Play("waterinGlass2");
                }
            }
        }

        // During the Water step only the glass pours into the bowl; tapping the jug plays a voice
        // line instead.
        if (gesture.pickedObject == Glass && Action == Actions.Water)
        {
            Glass.GetComponent<Animator>().Play("waterbowl");



        }
        else if (gesture.pickedObject == Jug && Action == Actions.Water)
        {

            print("В графине воды слишком много");
            OBTAVEL.AudioController.Release(StreamGroup.VOICE);

            OBTAVEL.AudioController.PlaySound("hp-152", StreamGroup.FX, 1f);
        }
        if(gesture.pickedObject == Bowl && Action == Actions.Fire)
        {
            // Moving the bowl to x = -0.883 and switching to Drag turns on stirring in Swipe.
            Bowl.transform.DOMoveX(-0.883f, 2f);
            Action = Actions.Drag;
        }
        if(gesture.pickedObject)
        {        
           
           
            if (gesture.pickedObject.tag == "bubble")
            {
                InstBubble = gesture.pickedObject;
                // A local copy is captured so the delayed Destroy removes this bubble even if a
                // later tap changes InstBubble.
                GameObject bubble = InstBubble;
                // The bubble shrinks over 0.2 s and is destroyed 1 s later, while its child
                // particle effect plays.
                gesture.pickedObject.transform.DOScale(0, 0.2f).OnComplete(() =>
                {
                    DOVirtual.DelayedCall(1, () =>
                    {
                        Destroy(bubble);
                    });
                });
                InstBubble.gameObject.transform.Find("Particle System").gameObject.SetActive(true);
            }
        }
    }

    void Swipe(Gesture gesture)
    {
        if(Action == Actions.Drag)
        {
            // Any swipe or drag with a non-zero angle counts as stirring. A zero angle stops the
            // spoon and its pull on nearby bodies.
            if (gesture.GetSwipeOrDragAngle() != 0)
            {
                Spoon.GetComponent<Animator>().Play("dragspoon");
                Spoon.GetComponent<Animator>().speed = 1f;
                Spoon.GetComponent<PointEffector2D>().forceMagnitude = -20;

                // Only the first call starts the fade, because of countFruitColor.
                FruitColorBowl();

                // IsBubble lets only one bubble chain start per press; MouseDownDEtection clears
                // it on release.
                if (!IsBubble)
                {
                    IsBubble = true;
                    InstatiateBubles();
                }
                if (!BubblePop.activeSelf)
                {
                    BubblePop.SetActive(true);
                }
            }
            else if (gesture.swipe == EasyTouch.SwipeDirection.None || gesture.GetSwipeOrDragAngle() == 0)
            {
                Spoon.GetComponent<Animator>().speed = 0;
                Spoon.GetComponent<PointEffector2D>().forceMagnitude = 0;
                
            }
        }
    }

   /// <summary>
   /// While the button is held, each round makes two bubbles at a random x between -1.483 and
   /// -0.288. The delay is chosen once per round and used for both loops, so a round takes up to
   /// 4.2 s. The chain stops at the first round that starts with the button up.
   /// </summary>
   void InstatiateBubles()
    {
        if (Input.GetMouseButton(0))
        {
            DOVirtual.DelayedCall(Random.Range(0.0f, 2.1f), () =>
            {
                Instantiate(BubllesGameObject, new Vector3(Random.Range(-1.483f, -0.288f), 0, 0), Quaternion.identity);
            }).SetLoops(2).OnComplete(() =>
            {
                InstatiateBubles();
            });
        }
    }

    void MouseDownDEtection()
    {
        // GetMouseButtonUp is true only in the release frame, so the spoon stops and IsBubble
        // resets once per release.
        if (Input.GetMouseButtonUp(0) && !Input.GetMouseButton(0))
        {
            Spoon.GetComponent<Animator>().speed = 0;
            Spoon.GetComponent<PointEffector2D>().forceMagnitude = 0;
            IsBubble = false;
        }
    }

    /// <summary>
    /// GetComponentsInChildren includes the colander itself. Every match needs a Rigidbody2D, and
    /// only its vertical speed is set.
    /// </summary>
    public void FruitColander(int speed)
    {
        foreach (Transform gm in Colander.GetComponentsInChildren<Transform>())
        {           
            if (gm.tag == "fruitDurshlag")
            {
                gm.GetComponent<Rigidbody2D>().velocity = new Vector2(0, speed);                
            }
        }
    }

    /// <summary>
    /// Returns true while any "fruitDurshlag" object is still under the colander. Once it is empty,
    /// startPos lets only one call start the return move, which moves Action to Sugar. FruitBank
    /// must have set startPos to true first.
    /// </summary>
    public bool FruitBowl()
    {        
        foreach (Transform gm in Colander.GetComponentsInChildren<Transform>())
        {
            if (gm.tag == "fruitDurshlag")
            {
                return true;                
            }
        }
        if (startPos)
        {
            startPos = false;

            Colander.transform.DORotate(new Vector3(0, 180.0003f, -81.8124f), 1).OnComplete(() =>
            {
                print("Ssss");
                Colander.transform.DOMove(new Vector3(2.583f, -0.258f, -1), 2).SetEase(Ease.OutElastic).OnComplete(() =>
                {
                    Action = Actions.Sugar;
                    OBTAVEL.AudioController.PlaySound("hp-148", StreamGroup.FX, 1f);
                });
            }).SetEase(Ease.OutElastic);
        }
        return false;
    }

    /// <summary>
    /// Returns true while any "fruit" object is still in the jar. On the first empty check it sets
    /// startPos and turns the jar upright, then moves it back, and only then moves Action to Valve.
    /// </summary>
    public bool FruitBank()
    {

        foreach (Transform gm in Bank.GetComponentsInChildren<Transform>())
        {
            if (gm.tag == "fruit")
            {
                return true;                
            }
        }
        if (!startPos)
        {
            startPos = true;
            Bank.transform.DORotate(new Vector3(0, 0, 0), 1).OnComplete(() =>
            {
                print("Ssss");
                Bank.transform.DOMove(new Vector3(0.665f, -0.085f), 2).SetEase(Ease.OutElastic).OnComplete(() =>
                {
                    Action = Actions.Valve;
                    OBTAVEL.AudioController.PlaySound("hp-144", StreamGroup.FX, 1f);

                });
            }).SetEase(Ease.OutElastic);
        }
        return false;
    }

    public void FruitColorBowl()
    {
        // Each fruit's alpha drops by 1 over 10 s, for example from 1 to 0, and then the fruit is
        // destroyed. At the same time the bowl water tints to pink.
        if (countFruitColor != 1)
        {
            foreach (GameObject gm in FruitList)
            {
                gm.GetComponent<SpriteRenderer>().DOColor(new Color
                    (gm.GetComponent<SpriteRenderer>().color.r,
                     gm.GetComponent<SpriteRenderer>().color.g,
                     gm.GetComponent<SpriteRenderer>().color.b, gm.GetComponent<SpriteRenderer>().color.a - 1), 10)
                        .OnComplete(() =>
                        {
                            Destroy(gm);
                            FruitList.Clear();

                        });
            }
            WaterSizeBowl.GetComponent<SpriteRenderer>().DOColor(new Color32(231, 119, 200, 255), 10).OnComplete(() =>
            {
                Timer();

                // Moving to Timer ends the Drag step, so later swipes no longer stir.
                Action = Actions.Timer;
            });
        }
        countFruitColor = 1;
    }

    public void Timer()
    {
        // Moves the camera back to the values CamSize has stored.
        CamSize.CamProperties(CamSize.CamPosX, CamSize.CamPosY, CamSize.CamOrthoSize, 1);
        DOVirtual.DelayedCall(1, () =>
        {
            TimerHour.transform.DOScale(1.75f, 2).OnComplete(() =>
            {
                GetComponent<AudioSource>().clip = LanguageAudio.GetSoundByName("Clock");
                GetComponent<AudioSource>().Play();
                // FastBeyond360 keeps the full turns; without it DOTween would treat -360 × 48 as
                // no rotation at all. Over 5 s the minute hand makes 2 turns and the hour hand
                // moves -60°, which is two hours on a 12-hour dial at 30° per hour.
                Secund.transform.DORotate(new Vector3(0, 0, -360 * 48), 5, RotateMode.FastBeyond360)
                    .SetEase(Ease.Linear);
                Minutes.transform.DORotate(new Vector3(0, 0, -360 * 2), 5, RotateMode.FastBeyond360)
                    .SetEase(Ease.Linear);
                Hour.transform.DORotate(new Vector3(0, 0, -60), 5).OnComplete(() =>
                {
                    DOVirtual.DelayedCall(3, () =>
                    {
                        print("next scene");
                        OBTAVEL.AudioController.PlaySound("hp-155", StreamGroup.FX, 1f);

                        // Waits for the final voice clip to finish before loading the JamInBank
                        // scene.
                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-155").length, () =>
                        {
                            SceneLoader.SwitchToScene(Scenes.JamInBank);
                        });

                    }).SetEase(Ease.Linear);
                });


            });
        });
    }

    #endregion
}
