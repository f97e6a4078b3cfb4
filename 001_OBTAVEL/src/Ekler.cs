/*
 * Runs a step-by-step cooking scene as a state machine built around the static counter action.
 * Each tap, taken from EasyTouch in Tap or from a mouse raycast in Tap1, acts only when action
 * equals the step that object expects, and Swipe drives the two stirring steps. Update polls four
 * things each frame: butter reaching the pan, butter slicing with the mouse, the other Action
 * routine, and mouse release. Several steps finish in DOTween delayed callbacks (boiling, the oven
 * countdown), and EgsAction adds one to action from outside. Values such as 4, 7 and 9 are never
 * assigned here, so this class reaches them only through EgsAction's increment or through writes
 * from other classes. The oven timer must be raised to exactly 25 before the start tap counts it
 * down, one unit every 0.3 seconds, to step 42.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;

public partial class Ekler : MonoBehaviour
{
    public Ray ray;
    /// <summary>
    /// Holds the result of the latest mouse raycast in Tap1.
    /// </summary>
    public RaycastHit2D hit;

    public Animator JugAnimator;
    public Animator WaterAnimator;
    public Animator SaltAnimator;
    public Animator PanAnimator;
    public Animator FlourAnimator;
    public Animator ButterAnimator;
    public Animator ProteinMixAnimator;
    public Animator SyringeAnimator;
    public Animator OvenDoorAnimator;
    public Animator OvenTrayAnimator;

    public GameObject Smoke;

    public LineParticle LinePart;

    private byte colorsg = 255;

    /// <summary>
    /// The current step of the scene, shared statically so other components can read it or move it
    /// on. Awake and Start both reset it to 1, and almost every handler compares it with one exact
    /// value before it acts.
    /// </summary>
    public static int action;
    /// <summary>
    /// Counts butter pieces that reached the pan. This class only resets it, in Awake, and
    /// ColliderInPan reacts once it is 3 or more.
    /// </summary>
    public static int EnterCollider;

    public GameObject BubbleGameObject;
    public GameObject FireGameObject;
    public GameObject SpoonGameObject;
    public GameObject SwitchGameObject;
    public GameObject BubllesGameObject;
    public GameObject WaterPan;
    /// <summary>
    /// The most recently tapped bubble. The delayed Destroy works on a local copy, so a new tap can
    /// overwrite this field safely.
    /// </summary>
    public GameObject InstBubble;

    public GameObject Plus;
    public GameObject Minus;
    public GameObject Enter;
    public GameObject TimerInOven;

    public GameObject Pena;
    public GameObject Pena1;
    public GameObject Pena2;

    public SpriteRenderer Knife;

    private Vector3 pressmouse;
    private bool IsWater;
    /// <summary>
    /// Stirring time gathered by Timers. Swipe stops stirring once it passes 10, and SwitchColor
    /// tints the water once it reaches 2.
    /// </summary>
    public float Timer;
    /// <summary>
    /// True from mouse press until mouse release while slicing is on. Slicer only slices on a
    /// release that follows a recorded press.
    /// </summary>
    private bool IsPressed;
    private bool IsSlicer;
    /// <summary>
    /// One-shot guard so ColliderInPan halves the knife only once, even though it runs every frame.
    /// </summary>
    private bool IsKnifeSize;
    /// <summary>
    /// While true, SwitchColor keeps restarting its green flash on the switch. Both switch taps, at
    /// step 12 and step 23, clear it.
    /// </summary>
    private bool IsSwitch;
    private bool IsSwipeSpoonColor;
    /// <summary>
    /// One-shot guard so the move to step 22 and its voice line happen only once.
    /// </summary>
    private bool IsTimer;
    private bool IsCamSize;
    /// <summary>
    /// Set when the jug is tapped at step 1. After that, tapping "water" no longer plays the hint
    /// voice.
    /// </summary>
    private bool IsFirstJug;

    private int countbubles;
    private int loops;
    /// <summary>
    /// Oven timer value. Plus and minus taps move it in steps of 5 within 0 to 25, and TimerReset
    /// counts it down by 1.
    /// </summary>
    private int minutes;

    /// <summary>
    /// The "egs" object tapped last. Its collider is turned off so it cannot be tapped again.
    /// </summary>
    private GameObject Egs;

    /// <summary>
    /// Sprites that EgsAction reveals one per call, in list order.
    /// </summary>
    public List<GameObject> ProteinList;
    public List<GameObject> OvenEkler;
    public List<GameObject> DoughEkler;

    public TextMesh Minutes;
    public TextMesh Secund;
    public TextMesh Dot;

    public int numberStartSound;

    /// <summary>
    /// Static latch so only one "egs" tap plays its animation until something sets this back to
    /// true. Within this class it is set true only here and in Awake.
    /// </summary>
    public static bool IsEgsEnabled = true;

    public static Ekler Instance { get; set; }
    /// <summary>
    /// Static fields keep their values across scene loads, so Awake resets action, EnterCollider
    /// and IsEgsEnabled whenever the scene is loaded again.
    /// </summary>
    void Awake()
    {
        action = 1;
        EnterCollider = 0;
        IsEgsEnabled = true;
        Instance = this;
    }

    void Start()
    {
        loops = 2;
        action = 1;
        IsSlicer = false;
        IsKnifeSize = true;
        IsSwitch = true;
        IsSwipeSpoonColor = true;
        IsTimer = true;
        IsCamSize = true;

        // After 1.5 seconds, zooms the camera in to size 1.7 and moves it to x -4.164, both over 1
        // second.
        DOVirtual.DelayedCall(1.5f, () =>
        {
            DOTween.To(() => Camera.main.orthographicSize, x => Camera.main.orthographicSize = x, 1.7f, 1f);
            Camera.main.transform.DOMoveX(-4.164f, 1f);
        });
        // Random.Range with int arguments excludes the upper bound, so the opening line is one of
        // "hp-74" to "hp-77".
        numberStartSound = Random.Range(74, 78);
        AudioController.PlaySound("hp-" + numberStartSound, StreamGroup.FX, 1f, false);

        // Looks up the length of the same clip that was just played and waits that long plus 1
        // second, so "hp-78" starts only after the opening line has finished.
        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-" + numberStartSound, true).length + 1, () =>
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-78", StreamGroup.FX, 1f, false);
        });
    }
    /// <summary>
    /// Handlers are added here and removed in OnDisable, so an inactive or destroyed instance stops
    /// getting touch events.
    /// </summary>
    void OnEnable()
    {
        EasyTouch.On_TouchStart += Tap;
        EasyTouch.On_Swipe += Swipe;
    }
    void OnDisable()
    {
        EasyTouch.On_TouchStart -= Tap;
        EasyTouch.On_Swipe -= Swipe;
    }

    void Update()
    {
        ColliderInPan();
        Action();
        Slicer();

        MouseDownDEtection();

        print(action);
    }
    /// <summary>
    /// Every check is a separate if, so one tap can match several blocks. Where a block changes
    /// action, the next block for the same name expects a different value, so nothing cascades. For
    /// example, a "выключатель" tap at step 12 sets 13, so the step-23 block does not fire on the
    /// same tap.
    /// </summary>
    void Tap(Gesture gesture)
    {
        // Taps on UI elements or on empty space are ignored.
        if (!gesture.IsOverUIElement() && gesture.pickedObject != null)
        {
            if (gesture.pickedObject.name == "кувшин")
            {
                if (action == 1)
                {
                    // Turning off the jug's collider stops the pour animation from being triggered
                    // a second time.
                    gesture.pickedObject.GetComponent<BoxCollider2D>().enabled = false;
                    JugAnimator.Play("water");
                    IsFirstJug = true;
                }
            }
            // The hint voice "hp-79" plays only when "water" is tapped at step 1 before the jug.
            if (gesture.pickedObject.name == "water")
            {
                if (action == 1 && !IsFirstJug)
                {
                    Debug.Log("First Jug");
                    AudioController.Release(StreamGroup.VOICE);
                    AudioControllerBase.PlayVoice("hp-79", 1f, false);
                }
            }
            if (gesture.pickedObject.name == "water")
            {
                if (action == 4)
                {
                    WaterAnimator.Play("waterEkler");
                }
            }


            if (gesture.pickedObject.name == "масло" || gesture.pickedObject.name == "maslo")
            {
                if (action == 7)
                {
                    // No restart, so after an inner delay of 1 second the camera tweens to size
                    // 0.84, x -2.895 and y 0.731 over 1 second.
                    CamSize(0, 0.84f, -2.895f, 1, false, 0.731f);
                    ButterAnimator.Play("botter");
                    // Slicing is switched on only after the "botter" clip's length has passed, so
                    // cuts cannot start while the butter is still moving.
                    DelayedCallHandler.Invoke(this, () =>
                    {
                        IsSlicer = true;
                        lookat.IsKnife = true;
                    }, Utils.GetClipLength(ButterAnimator, "botter"));
                    // The knife is doubled here. ColliderInPan halves it again once the butter is
                    // in the pan.
                    Knife.transform.DOScale(Knife.transform.localScale * 2, 1);
                    Knife.sortingOrder = 201;
                    // Action moves to 8 at once, so taps made before the clip ends cannot replay
                    // it.
                    action = 8;
                }
            }
            if (gesture.pickedObject.name == "солонка")
            {
                if (action == 9)
                {
                    SaltAnimator.Play("salt");
                    action = 10;
                }
            }


            if (gesture.pickedObject.name == "выключатель")
            {
                if (action == 12)
                {
                    // Rotates the switch to 45 degrees over 2 seconds. The step-23 tap turns it
                    // back to 0.
                    SwitchGameObject.transform.DOLocalRotate(new Vector3(0, 0, 45), 2);
                    FireGameObject.SetActive(true);
                    BubbleGameObject.SetActive(true);
                    AudioController.PlaySound("gas stove", StreamGroup.FX, 1f, false);
                    Smoke.SetActive(true);
                    // Clearing IsSwitch ends the SwitchColor flash loop when its current cycle
                    // completes.
                    IsSwitch = false;
                    // Boiling fades the water over 3 seconds and then sets action to 14. So action
                    // stays at 13, set below, for about 3 seconds.
                    Boiling();

                    // Waits the length of "hp-81" plus 1 second, then plays "hp-82". After
                    // "hp-82"'s length plus 1 more second, it plays "hp-83".
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-81", true).length + 1, () =>
                    {
                        AudioController.PlaySound("hp-82", StreamGroup.FX, 1f, false);
                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-82", true).length + 1, () =>
                        {
                            AudioController.PlaySound("hp-83", StreamGroup.FX, 1f, false);
                        });
                    });

                    action = 13;
                }
            }
            // Each tapped bubble shrinks, then is destroyed about 1.2 seconds later.
            if (gesture.pickedObject.tag == "bubble")
            {
                // The local copy makes the delayed Destroy remove this bubble even if another tap
                // changes InstBubble first.
                InstBubble = gesture.pickedObject;
                GameObject bubble = InstBubble;
                gesture.pickedObject.transform.DOScale(0, 0.2f).OnComplete(() => DOVirtual.DelayedCall(1, () =>
                {
                    Destroy(bubble);
                }));
                // The child "Particle System" is switched on at once, while the bubble is still
                // shrinking.
                InstBubble.gameObject.transform.Find("Particle System").gameObject.SetActive(true);
            }


            if (gesture.pickedObject.name == "muka")
            {
                if (action == 14)
                {
                    // Turning off the collider makes the flour a single tap. This block does not
                    // change action.
                    gesture.pickedObject.GetComponent<BoxCollider2D>().enabled = false;
                    FlourAnimator.Play("flour");
                }
            }


            if (gesture.pickedObject.name == "выключатель")
            {
                if (action == 23)
                {
                    SwitchGameObject.transform.DOLocalRotate(new Vector3(0, 0, 0), 2);
                    FireGameObject.SetActive(false);
                    AudioController.PlaySound("gasoff", StreamGroup.FX, 1f, false);
                    // IsSwitch is cleared again, so the flash loop stays stopped after the burner
                    // is turned off.
                    IsSwitch = false;
                    action = 24;
                }
            }

            if (gesture.pickedObject.tag == "egs")
            {
                // Any "egs" object responds at steps 25 to 29 inclusive. It plays the animator
                // state that has the same name as the object.
                if (action >= 25 && action < 30)
                {
                    if (IsEgsEnabled)
                    {
                        Egs = gesture.pickedObject;
                        Egs.GetComponent<CircleCollider2D>().enabled = false;
                        Egs.GetComponent<Animator>().Play(Egs.name);
                        IsEgsEnabled = false;
                    }
                }
            }
            
            if (gesture.pickedObject.name == "шприц")
            {
                if (action == 33)
                {
                    action = 34;
                    SyringeAnimator.Play("syringe");
                }
            }

            if (gesture.pickedObject.name == "протвень")
            {
                if (action == 36)
                {
                    OvenTrayAnimator.Play("OvenTray");
                    action = 37;
                }
            }

            if (gesture.pickedObject.name == "plus")
            {
                // The plus tap stops at 25 and the minus tap stops at 0, so minutes stays within 0
                // to 25. From 0, five plus taps give 5, 10, 15, 20 and 25.
                if (action == 40 && minutes != 25)
                {
                    PlusTimer();
                }
            }
            if (gesture.pickedObject.name == "minus")
            {
                if (action == 40 && minutes != 0)
                {
                    MinusTimer();
                }
            }
            if (gesture.pickedObject.name == "start")
            {
                // Start works only at exactly 25. TimerReset then counts down 25 ticks of 0.3
                // seconds each, about 7.5 seconds, before it sets action to 42.
                if (action == 40 && minutes == 25)
                {
                    AudioController.PlaySound("timer", StreamGroup.FX, 1f, false);
                    Debug.Log("start");
                    // Moves and shrinks the timer display into the oven over 1 second.
                    TimerInOven.transform.DOLocalMove(new Vector3(0.9453642f, 1.206558f), 1);
                    TimerInOven.transform.DOScale(new Vector3(0.1242836f, 0.1242836f), 1);
                    TimerReset();
                    AudioController.Release(StreamGroup.VOICE);
                    AudioController.PlaySound("hp-49", StreamGroup.FX, 1f, false);
                    Debug.Log("<color=purple>hp-49</color>");
                    action = 41;
                }
            }
            if (gesture.pickedObject.name == "протвень")
            {
                if (action == 43)
                {
                    OvenTrayAnimator.Play("OvenTabble");
                    action = 44;
                }
            }
            if (gesture.pickedObject.name == "шприц")
            {
                if (action == 46)
                {
                    // Goes straight to the inner 1-second delay, then tweens the camera to size
                    // 1.76, x -8.06 and y 0.19 over 1 second.
                    CamSize(0, 1.76f, -8.06f, 1f, false, 0.19f);
                    SyringeAnimator.Play("cream");
                    action = 47;
                }
            }
        }
    }
    /// <summary>
    /// Runs the same step checks as Tap. It casts a 2D ray upward from the mouse's world position
    /// and acts on the first collider the ray reports.
    /// </summary>
    void Tap1()
    {
        hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.up);
        if (hit.collider != null && hit.collider.gameObject != null)
        {
            if (hit.collider.gameObject.name == "кувшин")
            {
                if (action == 1)
                {
                    hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    JugAnimator.Play("water");
                    IsFirstJug = true;
                }
            }
            if (hit.collider.gameObject.name == "water")
            {
                if (action == 1 && !IsFirstJug)
                {
                    Debug.Log("First Jug");
                    AudioController.Release(StreamGroup.VOICE);
                    AudioControllerBase.PlayVoice("hp-79", 1f, false);
                }
            }
            if (hit.collider.gameObject.name == "water")
            {
                if (action == 4)
                {
                    WaterAnimator.Play("waterEkler");
                }
            }


            if (hit.collider.gameObject.name == "масло" || hit.collider.gameObject.name == "maslo")
            {
                if (action == 7)
                {
                    CamSize(0, 0.84f, -2.895f, 1, false, 0.731f);
                    ButterAnimator.Play("botter");
                    DelayedCallHandler.Invoke(this, () =>
                    {
                        IsSlicer = true;
                        lookat.IsKnife = true;
                    }, Utils.GetClipLength(ButterAnimator, "botter"));
                    Knife.transform.DOScale(Knife.transform.localScale * 2, 1);
                    Knife.sortingOrder = 201;
                    action = 8;
                }
            }
            if (hit.collider.gameObject.name == "солонка")
            {
                if (action == 9)
                {
                    SaltAnimator.Play("salt");
                    action = 10;
                }
            }


            if (hit.collider.gameObject.name == "выключатель")
            {
                if (action == 12)
                {
                    SwitchGameObject.transform.DOLocalRotate(new Vector3(0, 0, 45), 2);
                    FireGameObject.SetActive(true);
                    BubbleGameObject.SetActive(true);
                    AudioController.PlaySound("gas stove", StreamGroup.FX, 1f, false);
                    Smoke.SetActive(true);
                    IsSwitch = false;
                    Boiling();

                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-81", true).length + 1, () =>
                    {
                        AudioController.PlaySound("hp-82", StreamGroup.FX, 1f, false);
                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-82", true).length + 1, () =>
                        {
                            AudioController.PlaySound("hp-83", StreamGroup.FX, 1f, false);
                        });
                    });

                    action = 13;
                }
            }
            if (hit.collider.gameObject.tag == "bubble")
            {
                InstBubble = hit.collider.gameObject;
                GameObject bubble = InstBubble;
                hit.collider.gameObject.transform.DOScale(0, 0.2f).OnComplete(() => DOVirtual.DelayedCall(1, () =>
                {
                    Destroy(bubble);
                }));
                InstBubble.gameObject.transform.Find("Particle System").gameObject.SetActive(true);
            }


            if (hit.collider.gameObject.name == "muka")
            {
                if (action == 14)
                {
                    hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    FlourAnimator.Play("flour");
                }
            }


            if (hit.collider.gameObject.name == "выключатель")
            {
                if (action == 23)
                {
                    SwitchGameObject.transform.DOLocalRotate(new Vector3(0, 0, 0), 2);
                    FireGameObject.SetActive(false);
                    AudioController.PlaySound("gasoff", StreamGroup.FX, 1f, false);
                    IsSwitch = false;
                    action = 24;
                }
            }

            if (hit.collider.gameObject.tag == "egs")
            {
                if (action >= 25 && action < 30)
                {
                    if (IsEgsEnabled)
                    {
                        Egs = hit.collider.gameObject;
                        Egs.GetComponent<CircleCollider2D>().enabled = false;
                        Egs.GetComponent<Animator>().Play(Egs.name);
                        IsEgsEnabled = false;
                    }
                }
            }

            if (hit.collider.gameObject.name == "шприц")
            {
                if (action == 33)
                {
                    action = 34;
                    SyringeAnimator.Play("syringe");
                }
            }

            if (hit.collider.gameObject.name == "протвень")
            {
                if (action == 36)
                {
                    OvenTrayAnimator.Play("OvenTray");
                    action = 37;
                }
            }

            if (hit.collider.gameObject.name == "plus")
            {
                if (action == 40 && minutes != 25)
                {
                    PlusTimer();
                }
            }
            if (hit.collider.gameObject.name == "minus")
            {
                if (action == 40 && minutes != 0)
                {
                    MinusTimer();
                }
            }
            if (hit.collider.gameObject.name == "start")
            {
                if (action == 40 && minutes == 25)
                {
                    AudioController.PlaySound("timer", StreamGroup.FX, 1f, false);
                    Debug.Log("start");
                    TimerInOven.transform.DOLocalMove(new Vector3(0.9453642f, 1.206558f), 1);
                    TimerInOven.transform.DOScale(new Vector3(0.1242836f, 0.1242836f), 1);
                    TimerReset();
                    AudioController.Release(StreamGroup.VOICE);
                    AudioController.PlaySound("hp-49", StreamGroup.FX, 1f, false);
                    Debug.Log("<color=purple>hp-49</color>");
                    action = 41;
                }
            }
            if (hit.collider.gameObject.name == "протвень")
            {
                if (action == 43)
                {
                    OvenTrayAnimator.Play("OvenTabble");
                    action = 44;
                }
            }
            if (hit.collider.gameObject.name == "шприц")
            {
                if (action == 46)
                {
                    CamSize(0, 1.76f, -8.06f, 1f, false, 0.19f);
                    SyringeAnimator.Play("cream");
                    action = 47;
                }
            }
        }
    }
    /// <summary>
    /// Adds 5, updates the text, then lets TimerOven recolor the digits. 5 shows as "05" and 20
    /// shows as "20". 10 and 15 get a leading space.
    /// </summary>
    void PlusTimer()
    {
        print("Sssssssssss");
        AudioController.PlaySound("bip_01", StreamGroup.FX, 1f, false);
        minutes += 5;
        // Wraps 65 back to 0. With the tap guard at 25, taps alone never reach this value.
        if (minutes == 65)
        {
            minutes = 0;
            Minutes.text = "00";
        }
        else
        {
            Minutes.text = minutes.ToString();
        }
        if (minutes == 5)
        {
            Minutes.text = "05";
        }
        if (minutes == 10)
        {
            Minutes.text = " 10";
        }
        if (minutes == 15)
        {
            Minutes.text = " 15";
        }
        TimerOven();
    }
    /// <summary>
    /// Takes away 5, mirroring PlusTimer. -5 wraps to 60, and 0 is written as "00".
    /// </summary>
    void MinusTimer()
    {
        AudioController.PlaySound("bip_02", StreamGroup.FX, 1f, false);
        minutes -= 5;
        print("Sssssssssss");
        if (minutes == -5)
        {
            minutes = 60;
            Minutes.text = "60";
        }
        else
        {
            Minutes.text = minutes.ToString();
        }
        if (minutes == 0)
        {
            Minutes.text = "00";
        }
        if (minutes == 5)
        {
            Minutes.text = "05";
        }
        if (minutes == 10)
        {
            Minutes.text = " 10";
        }
        if (minutes == 15)
        {
            Minutes.text = " 15";
        }
        TimerOven();
    }
    /// <summary>
    /// At exactly 25, the digits turn green and the call reschedules itself every 0.3 seconds,
    /// toggling the Enter sprite. This makes the sprite blink on unscaled time. When minutes
    /// changes, for example to 24 on the first countdown tick, the next call takes the else branch:
    /// the digits turn red, Enter is hidden, and no further call is scheduled.
    /// </summary>
    void TimerOven()
    {
        if (minutes == 25)
        {
            Minutes.color = new Color32(0, 255, 0, 255);
            Secund.color = new Color32(0, 255, 0, 255);
            Dot.color = new Color32(0, 255, 0, 255);
            DOVirtual.DelayedCall(0.3f, () =>
            {
                if (Enter.GetComponent<SpriteRenderer>().enabled == true)
                {
                    Enter.GetComponent<SpriteRenderer>().enabled = false;
                }
                else
                {
                    Enter.GetComponent<SpriteRenderer>().enabled = true;
                }
                TimerOven();
            }, true);

        }
        else
        {
            Minutes.color = new Color32(255, 0, 0, 255);
            Secund.color = new Color32(255, 0, 0, 255);
            Dot.color = new Color32(255, 0, 0, 255);
            Enter.GetComponent<SpriteRenderer>().enabled = false;
        }

    }
    /// <summary>
    /// At step 21, a swipe with a nonzero angle plays the spoon, adds to Timer and calls
    /// SwitchColor. Once Timer passes 10, the spoon is frozen. At step 30, swipes run the spoon and
    /// the protein mix together. A zero angle freezes both.
    /// </summary>
    void Swipe(Gesture gesture)
    {
        if (action == 21)
        {
            if (Timer <= 10)
            {
                if (gesture.GetSwipeOrDragAngle() != 0)
                {
                    SpoonGameObject.GetComponent<Animator>().Play("sppon");
                    Timers();
                    SpoonGameObject.GetComponent<Animator>().speed = 1;
                    SwitchColor();
                }
                else if ((gesture.swipe == EasyTouch.SwipeDirection.None) || gesture.GetSwipeOrDragAngle() == 0)
                {
                    SpoonGameObject.GetComponent<Animator>().speed = 0;
                }
            }
            else
            {
                SpoonGameObject.GetComponent<Animator>().speed = 0;
            }
        }
        if (action == 30)
        {
            if (gesture.GetSwipeOrDragAngle() != 0)
            {
                SpoonGameObject.GetComponent<Animator>().Play("sppon");
                SpoonGameObject.GetComponent<Animator>().speed = 1;

                ProteinMixAnimator.Play("protein_mix");
                ProteinMixAnimator.speed = 1;
            }
            else if ((gesture.swipe == EasyTouch.SwipeDirection.None) || gesture.GetSwipeOrDragAngle() == 0)
            {
                SpoonGameObject.GetComponent<Animator>().speed = 0;

                ProteinMixAnimator.speed = 0;
            }
        }
    }
    /// <summary>
    /// Accumulates time only while action is 21. Swipe calls it once for each stirring swipe event,
    /// so Timer counts the time spent stirring. On the first pass above 10 it moves to step 22.
    /// </summary>
    float Timers()
    {
        if (action == 21)
        {
            Timer += Time.deltaTime;
            if (Timer > 10 && IsTimer == true)
            {
                action = 22;
                AudioController.Release(StreamGroup.VOICE);
                AudioController.PlaySound("hp-85", StreamGroup.FX, 1f, false);
                Debug.Log(22222222222);
                SpoonGameObject.GetComponent<Animator>().speed = 0;
                SpoonGameObject.GetComponent<Animator>().Play("idle");
                IsTimer = false;
            }
        }
        return Timer;
    }
    void MouseDownDEtection()
    {
        // Acts on the frame the button is released, so the spoon and the protein mix only animate
        // while a drag is going on.
        if (Input.GetMouseButtonUp(0) && !Input.GetMouseButton(0)) //если мышка не зажата, но кнопка мыши была когда то отпущена (случай первого касания)
        {
            SpoonGameObject.GetComponent<Animator>().speed = 0;
            ProteinMixAnimator.speed = 0;
        }
    }

    /// <summary>
    /// Fades the pan water to the boiled tint over 3 seconds. When the fade completes, it starts
    /// spawning bubbles and moves action to 14.
    /// </summary>
    void Boiling()
    {
        WaterPan.GetComponent<SpriteRenderer>().DOColor(new Color32(223, 220, 116, 154), 3).OnComplete(() =>
        {
            InstatiateBubles();
            action = 14;
        });
    }
    void InstatiateBubles()
    {
        // The random delay is picked once per round. The delayed call loops twice, so each round
        // spawns two bubbles that same delay apart. With a delay of 1.0, they appear at 1.0 and
        // 2.0 seconds, at random x between -3.879 and -3.077.
        DOVirtual.DelayedCall(Random.Range(0f, 2.1f), () =>
        {
            Debug.Log(loops);
            countbubles += 1;
            Instantiate(BubllesGameObject, new Vector3(Random.Range(-3.879f, -3.077f), 0, 0), Quaternion.identity);
        }, true).SetLoops(2).OnComplete(() =>
        {
            // Starts another round while action is 24 or less. So one more round still runs after
            // the burner is turned off at 24, and spawning stops once action passes 24.
            if (action <= 24)
            {
                InstatiateBubles();
            }
        });
    }
    void SwitchColor()
    {
        if (IsSwitch)
        {
            // Flashes green and back over 0.3 seconds each way, then calls itself when finished.
            // The flash repeats until IsSwitch is cleared.
            SwitchGameObject.GetComponent<SpriteRenderer>().DOColor(new Color32(54, 223, 0, 255), 0.3f).SetLoops(2, LoopType.Yoyo).OnComplete(SwitchColor);
        }

        // Once at least 2 seconds of stirring have been counted at step 21, the water is tinted
        // once. IsSwipeSpoonColor stops the tint from restarting on later swipes.
        if (Timer >= 2 && IsSwipeSpoonColor && action == 21)
        {
            WaterPan.GetComponent<SpriteRenderer>().DOColor(new Color32(245, 255, 150, 250), 3);
            IsSwipeSpoonColor = false;
        }
    }
    void Slicer()
    {
        if (!IsSlicer)
        {
            return;
        }
        // Read every frame, so the line end and the slice end both follow the current mouse
        // position.
        Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            if (!IsPressed)
            {
                Debug.Log("<color=yellow> Slice </color>");
                // The press point is stored once per press and becomes the start of both the drawn
                // line and the slice.
                pressmouse = mouse;
                LinePart.m_Points[0] = new Vector3(pressmouse.x, pressmouse.y, 0);  //если нужна слежка за мышью,то здесь задай 2ю точку линии
                LinePart.m_Points[1] = new Vector3(mouse.x, mouse.y, 0);
                LinePart.gameObject.SetActive(true);
            }

            IsPressed = true;
        }

        if (Input.GetMouseButtonUp(0) && IsPressed)
        {
            Debug.Log("<color=green> Slice </color>");
            // Slices every sprite that the segment from the press point to the release point
            // crosses, then resets and hides the guide line.
            SpriteSlicer2D.SliceAllSprites(pressmouse, mouse);   //позиции , откуда резать
            AudioController.PlaySound("knife", StreamGroup.FX, 1f, false);
            LinePart.m_Points[0] = new Vector3(0, 0, 0);
            LinePart.m_Points[1] = new Vector3(0, 0, 0);
            LinePart.gameObject.SetActive(false);
            IsPressed = false;
            // Once six or more objects tagged "bootter" are in the scene, slicing ends and the
            // knife drops back to sorting order 128.
            if (GameObject.FindGameObjectsWithTag("bootter").Length >= 6)
            {
                lookat.IsKnife = false;
                IsSlicer = false;
                Knife.sortingOrder = 128;
                foreach (GameObject bootter in GameObject.FindGameObjectsWithTag("bootter"))
                {
                    print(11111);
                    bootter.AddComponent<ColliderEnterPan>();
                    // Each piece gets ColliderEnterPan and is moved under the same parent as
                    // "кастрюля". Retagging it to "butterCol" keeps it out of later "bootter"
                    // counts.
                    bootter.transform.parent = GameObject.Find("кастрюля").transform.parent;
                    ButterAnimator.Play("butterRotate");
                    bootter.tag = "butterCol";

                }
            }

        }

        if (IsPressed)
        {
            LinePart.m_Points[1] = new Vector3(mouse.x, mouse.y, 0);
        }
    }
    /// <summary>
    /// Runs every frame. Once EnterCollider reaches 3, it keeps playing "butterInPosition" and
    /// halves the knife once, undoing the doubling from the butter tap.
    /// </summary>
    void ColliderInPan()
    {
        if (EnterCollider >= 3)
        {
            ButterAnimator.Play("butterInPosition");
            if (IsKnifeSize)
            {
                Knife.transform.DOScale(Knife.transform.localScale / 2, 1);
                IsKnifeSize = false;
            }
        }
    }
    public void EgsAction()
    {
        // Each call moves the scene on by one step and reveals the next protein sprite.
        action++;

        EventSoundController.countegs++;
        Debug.Log(EventSoundController.countegs);
        // Clamps the count to the list size, so extra calls re-enable the last sprite. For
        // example, with 3 entries a fourth call still uses index 2. The list must hold at least
        // one entry, because the index is countegs - 1.
        if (EventSoundController.countegs > ProteinList.Count)
        {
            EventSoundController.countegs = ProteinList.Count;
        }
        ProteinList[EventSoundController.countegs - 1].GetComponent<SpriteRenderer>().enabled = true;
    }
    /// <summary>
    /// Waits DelayCall seconds. If restart is true, it first tweens the camera back to size 4, x
    /// -4.19 and y 0 over a fixed 1 second. In either case, it tweens to the given size and
    /// position over TimeTween, 1 second after the first delay. With restart on, that second tween
    /// starts as the reset ends.
    /// </summary>
    public void CamSize(float DelayCall = 1.5f, float OrthoSizeCam = 4f, float PosXCam = -4.19f, float TimeTween = 1f, bool restart = true, float PosYCam = 0.19f)
    {

        DOVirtual.DelayedCall(DelayCall, () =>
        {
            if (restart)
            {
                DOTween.To(() => Camera.main.orthographicSize, x => Camera.main.orthographicSize = x, 4, 1f);
                Camera.main.transform.DOMoveX(-4.19f, 1f);
                Camera.main.transform.DOMoveY(0, 1f);
            }
            DOVirtual.DelayedCall(1, () =>
            {
                DOTween.To(() => Camera.main.orthographicSize, x => Camera.main.orthographicSize = x, OrthoSizeCam, TimeTween);
                Camera.main.transform.DOMoveX(PosXCam, TimeTween);
                Camera.main.transform.DOMoveY(PosYCam, TimeTween);
            });
        });
    }
    /// <summary>
    /// Every 0.3 seconds, takes 1 off minutes, formats it, and schedules itself again until it
    /// reaches 0. Reaching 0 writes "00" and sets action to 42.
    /// </summary>
    void TimerReset()
    {
        DOVirtual.DelayedCall(0.3f, () =>
        {
            // The guard keeps minutes from going below 0. If this is called at 0, the first tick
            // just writes "00" and sets step 42.
            if (minutes > 0)
            {
                minutes -= 1;
            }
            if (minutes == 0)
            {
                Minutes.text = "00";
                action = 42;
            }
            else if (minutes < 10 && minutes > 0)
            {
                Minutes.text = "0" + minutes;
            }
            else if (minutes <= 19 && minutes >= 10)
            {
                Minutes.text = " " + minutes;
            }
            else
            {
                Minutes.text = minutes.ToString();
            }
            if (minutes != 0)
            {
                TimerReset();
            }
        }, true);
    }
}
