/*
 * Runs a tap-driven ice cream making scene as a step machine. The static Actions field holds the
 * current step, and Tap, which is subscribed to EasyTouch touch starts while the component is
 * enabled, acts only when the tapped object's tag (or identity) matches that step: it plays
 * animations, moves objects with DOTween and advances Actions. The steps run qiwi, sugar, mixing
 * and drop three times, then ducts and sticks in either order, then icebox, timers, icecreambox
 * and icecream. ActiveTap gates every tap, and many handlers clear it. The timer step needs the
 * display at exactly 2:00 before Enter starts a countdown, and the final tap hands over to the
 * Eating scene.
 */
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

public class IceCream : MonoBehaviour
{


    /// <summary>
    /// Set in Awake, so it refers to whichever IceCream instance woke last.
    /// </summary>
    public static IceCream Instance;

    /// <summary>
    /// Steps are compared only by equality, never by order. The qiwi, strawberry and banana steps
    /// each lead back to sugar, so sugar, mixing and drop are passed through three times.
    /// </summary>
    public enum Action // действия
    {
        qiwi,
        sugar,
        mixing,
        drop,
        strawberry,
        banana,
        ducts,
        sticks,
        icebox,
        timers,
        icecreambox,
        icecream
    }

    /// <summary>
    /// Static, so it outlives a scene load. Start resets it to qiwi each time the scene begins.
    /// </summary>
    public static Action Actions;

    public static bool ActiveTap;

    /// <summary>
    /// Read only in the strawberry step to decide whether a wrong tap plays hp-114; this class only
    /// ever clears it.
    /// </summary>
    public static bool ActiveTalk;

    public Animator QiwiAnimator;

    public Animator OpenBleneder;

    public Animator SugarAnimator;

    public Animator StrawberryAnimator;

    public Animator BananaAnimator;

    public Animator IceBoxAnimator;

    public GameObject QiwiInBlender;

    public GameObject StrawberryInBlender;

    public GameObject BananaInBlender;

    public GameObject Plus;

    public GameObject Minus;

    public GameObject Enter;

    public GameObject TimerIce;

    public TextMesh Minutes;

    public TextMesh Secund;

    public TextMesh Dot;

    public GameObject[] glass;

    public GameObject[] ducts;

    public GameObject[] stics;

    public GameObject[] iceCream;

    public bool IsSortingMix;

    public bool IsStics;

    public bool IsDucts;

    public bool IsIceBox;

    public int glassNum;

    /// <summary>
    /// Incremented on each sugar tap, so it reads 1, 2 and 3 after the qiwi, strawberry and banana
    /// rounds; the mixing and drop steps use it to pick the fruit animations.
    /// </summary>
    public int countMix;

    /// <summary>
    /// Minute part of the timer display. Plus and Minus move it in steps of 15, and Timers folds 60
    /// and -15 into the neighbouring hour.
    /// </summary>
    public int resultTime;

    /// <summary>
    /// Hour part of the timer display, wrapped between 0 and 12 by Timers; the Plus button stops
    /// working once it reaches 2.
    /// </summary>
    public int hour;

    private int numberStartSound;

    /// <summary>
    /// Cleared by the first tap in the qiwi step, so the delayed hp-109 prompt from Start is
    /// skipped once the player has started.
    /// </summary>
    private bool isStartSound = true;


    private void Awake()
    {
        Instance = this;
    }


    #region STARTING

    // Use this for initialization
    private void Start()
    {
        #region CameraProperties

        // The camera is set up here for the opening step; later steps call CamProperties again
        // with other values, such as 1.31 for the pour and 3.22 for the icebox.
        CamProperties.CamSize.CamStartProperties(Camera.main);
        CamProperties.CamSize.CamProperties(-1.86f, -1.26f, 2.18f, 1);

        #endregion

        #region TapAccordingGame

        ActiveTap = true;
        Actions = Action.qiwi;


        #endregion


        #region TimerStyles

        // A high sorting order on layer0 makes the timer digits draw over the sprites around them.
        Minutes.GetComponent<MeshRenderer>().sortingOrder = 1000;
        Secund.GetComponent<MeshRenderer>().sortingOrder = 1000;
        Dot.GetComponent<MeshRenderer>().sortingOrder = 1000;

        Minutes.GetComponent<MeshRenderer>().sortingLayerName = "layer0";
        Secund.GetComponent<MeshRenderer>().sortingLayerName = "layer0";
        Dot.GetComponent<MeshRenderer>().sortingLayerName = "layer0";

        #endregion

        // The integer overload of Random.Range excludes its upper bound, so this picks one of
        // hp-74 to hp-77.
        numberStartSound = Random.Range(74, 78);

        AudioController.PlaySound("hp-" + numberStartSound);

        // Chained prompts: wait for the intro clip's length plus 1 s, then play hp-108. When that
        // delay completes, a nested delay waits for hp-108's length and plays hp-109 only if no
        // tap has cleared isStartSound in the meantime.
        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-" + numberStartSound).length + 1, () =>
            {
                AudioController.Release(StreamGroup.VOICE);
                AudioController.PlaySound("hp-108");
            })
            .OnComplete(() =>
            {
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-108").length, () => {

                    if (isStartSound)
                    {
                        AudioController.Release(StreamGroup.VOICE);
                        AudioController.PlaySound("hp-109");
                    }
                });
            });


    }

    #endregion


    #region UPDATE

    // Update is called once per frame
    private void Update()
    {
        // Polled each frame because ducts and sticks can be finished in either order, and the step
        // advances only once both flags are set. Changing Actions here keeps the block from firing
        // again.
        if (Actions == Action.ducts && IsStics && IsDucts)
        {

            Actions = Action.icebox;
            CamProperties.CamSize.CamProperties(3.22f, -0.97f, 2.18f, 1);
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-119");
        }
    }
    #endregion

    #region ENABLE AND DISABLE

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled object ignores touches and
        // re-enabling it does not add the handler twice.
        EasyTouch.On_TouchStart += Tap;
    }

    private void OnDisable()
    {
        EasyTouch.On_TouchStart -= Tap;
    }

    #endregion

    #region TAP

    private void Tap(Gesture gesture)
    {
        // Taps that hit no object are ignored. The blocks below are independent ifs checked in
        // order, so a block sees Actions as already changed by an earlier block in the same tap.
        if (gesture.pickedObject != null)
            if (ActiveTap)
            {
                Debug.Log("!ActiveTap");

                #region QIWI

                if (gesture.pickedObject.tag == "qiwi" && Actions == Action.qiwi)
                {
                    Debug.Log("sss");
                    // ActiveTap stays false until something resets it. In this class only
                    // AttachDuct2 and AttachStick2 set it back, after the last duct or stick
                    // lands, and TimerEnd at 0:00.
                    ActiveTap = false;
                    QiwiAnimator.Play("Qiwi");
                    QiwiAnimator.GetComponent<BoxCollider2D>().enabled = false;
                    OpenBleneder.Play("openBlender");
                    Actions = Action.sugar;
                    isStartSound = false;
                }
                else if (Actions == Action.qiwi)
                {
                    Debug.Log("sss");
                    Debug.Log("Сначала Киви");
                    AudioController.Release(StreamGroup.VOICE);
                    isStartSound = false;
                    AudioController.PlaySound("hp-110");
                }

                #endregion

                #region MIXING

                // Entered once after each fruit; countMix goes to 1, 2 and 3 here.
                if (gesture.pickedObject.tag == "sugar" && Actions == Action.sugar)
                {
                    Debug.Log("sss");
                    SugarAnimator.Play("sugarinBlender");
                    OpenBleneder.Play("openBlender");
                    ActiveTap = false;
                    countMix += 1;
                    Actions = Action.mixing;

                }


                // countMix picks which mix animation plays. On the third round the sugar collider
                // is turned off because no further sugar step follows.
                if (gesture.pickedObject.tag == "blender" && Actions == Action.mixing)
                {
                    Debug.Log("sss");
                    if (countMix == 1)
                        OpenBleneder.Play("mixingQiwi");
                    else if (countMix == 2)
                        OpenBleneder.Play("mixingStrawberry");
                    else if (countMix == 3)
                    {
                        OpenBleneder.Play("mixingBanana");
                        GameObject.FindGameObjectWithTag("sugar").GetComponent<BoxCollider2D>().enabled = false;


                    }

                    ActiveTap = false;
                    Actions = Action.drop;


                }
                else if (gesture.pickedObject.tag == "blender" && Actions == Action.drop || (gesture.pickedObject.tag == "ice" || gesture.pickedObject.tag == "glass") && Actions == Action.drop)
                {
                    Debug.Log("sss");
                    ActiveTap = false;

                    CamProperties.CamSize.CamProperties(1.31f, -1.26f, 2.18f, 1);

                    if (countMix == 1)
                    {
                        Debug.Log("sss");
                        OpenBleneder.Play("QiwiPour");
                        Actions = Action.strawberry;

                    }


                    else if (countMix == 2)
                    {
                        Debug.Log("sss");
                        OpenBleneder.Play("strawberryPour");
                        StrawberryInBlender.SetActive(false);
                        Actions = Action.banana;

                    }

                    else if (countMix == 3)
                    {
                        Debug.Log("sss");
                        OpenBleneder.Play("bananaPour");
                        BananaInBlender.SetActive(false);
                        Actions = Action.ducts;
                        OpenBleneder.GetComponent<BoxCollider2D>().enabled = false;

                    }
                }
                #endregion

                #region STRAWBERRY

                // Moves back to sugar so the strawberry gets its own mix round.
                if (gesture.pickedObject.tag == "strawberry" && Actions == Action.strawberry)
                {
                    Debug.Log("sss");
                    QiwiInBlender.SetActive(false);
                    StrawberryInBlender.SetActive(false);
                    StrawberryAnimator.GetComponent<BoxCollider2D>().enabled = false;
                    StrawberryAnimator.Play("strawberry");
                    OpenBleneder.Play("openBlender");
                    ActiveTap = false;
                    Actions = Action.sugar;
                    ActiveTalk = false;

                }


                else if (Actions == Action.strawberry && ActiveTalk)
                {
                    Debug.Log("sss");
                    AudioController.Release(StreamGroup.VOICE);
                    AudioController.PlaySound("hp-114");
                }

                #endregion

                #region BANANA

                // Same pattern as strawberry, and the last fruit round, since the drop step with
                // countMix 3 leads on to ducts.
                if (gesture.pickedObject.tag == "banana" && Actions == Action.banana)
                {

                    Debug.Log("sss");



                    QiwiInBlender.SetActive(false);
                    StrawberryInBlender.SetActive(false);
                    BananaAnimator.Play("banana");
                    BananaAnimator.GetComponent<BoxCollider2D>().enabled = false;
                    OpenBleneder.Play("openBlender");
                    ActiveTap = false;
                    Actions = Action.sugar;
                }
                #endregion

                #region DUCTS

                // Ducts and sticks share the ducts step. The hp-117 hint plays only if sticks are
                // still to do. The colliders are switched off so the three ducts can't be started
                // twice. Each duct is lifted for 1 s, then lowered by its LowerDuct callback and
                // reparented by its AttachDuct callback.
                if (gesture.pickedObject.tag == "ducts" && Actions == Action.ducts)
                {
                    Debug.Log("sss");
                    IsDucts = true;
                    ActiveTap = false;
                    if (!IsStics)
                    {
                        AudioController.Release(StreamGroup.VOICE);
                        AudioController.PlaySound("hp-117");
                        Debug.Log("дальше палочки");


                    }

                    ducts[0].GetComponent<BoxCollider2D>().enabled = false;
                    ducts[1].GetComponent<BoxCollider2D>().enabled = false;
                    ducts[2].GetComponent<BoxCollider2D>().enabled = false;

                    ducts[0].transform.DOLocalMove(new Vector3(1.048f, 3.278f), 1)
                        .OnComplete(LowerDuct0);
                    ducts[1].transform.DOLocalMove(new Vector3(2.466f, 3.445f), 1)
                        .OnComplete(LowerDuct1);
                    ducts[2].transform.DOLocalMove(new Vector3(3.621f, 3.662f), 1)
                        .OnComplete(LowerDuct2);

                }
                #endregion

                #region STICS

                // Mirror of the ducts block: sets IsStics and plays hp-118 only when ducts are
                // still to do. The three sticks run through their LowerStick and AttachStick
                // callbacks.
                if (gesture.pickedObject.tag == "stics" && Actions == Action.ducts)
                {
                    Debug.Log("sss");
                    ActiveTap = false;
                    IsStics = true;
                    if (!IsDucts)
                    {
                        Debug.Log("дальше трубочки");
                        AudioController.Release(StreamGroup.VOICE);
                        AudioController.PlaySound("hp-118");
                    }


                    stics[0].GetComponent<BoxCollider2D>().enabled = false;
                    stics[1].GetComponent<BoxCollider2D>().enabled = false;
                    stics[2].GetComponent<BoxCollider2D>().enabled = false;

                    stics[0].transform.DOLocalMove(new Vector3(1.107f, 2.29f), 1)
                        .OnComplete(LowerStick0);
                    stics[1].transform.DOLocalMove(new Vector3(3.967f, 3.018f), 1)
                        .OnComplete(LowerStick1);
                    stics[2].transform.DOLocalMove(new Vector3(5.72f, 3.06f), 1)
                        .OnComplete(LowerStick2);
                }

                #endregion

                #region ICEBOX

                // The first icebox tap opens the door once. After that, IsIceBox lets the ice tap
                // load the glasses.
                if (gesture.pickedObject.tag == "icebox" && Actions == Action.icebox)
                {
                    Debug.Log("sss");
                    Debug.Log("!IsIceBox");
                    if (!IsIceBox)
                    {
                        IceBoxAnimator.Play("icedooropen");

                        IsIceBox = true;
                    }
                }
                else if (gesture.pickedObject.tag == "ice" && Actions == Action.icebox)
                {
                    Debug.Log("sss");
                    Debug.Log("IsIceBox");
                    if (IsIceBox)
                    {
                        // Glasses 3 to 5 are the ones that received the sticks. Each rises for 1
                        // s, and then its PutGlass callback shrinks it into the icebox. Glass 3's
                        // callback moves the scene on to the timers step.
                        glass[5].transform.DOLocalMoveY(1.596f, 1).OnComplete(PutGlass5InIceBox);
                        glass[4].transform.DOLocalMoveY(1.587f, 1).OnComplete(PutGlass4InIceBox);
                        glass[3].transform.DOLocalMoveY(1.569f, 1)
                            .OnComplete(PutGlass3InIceBox);


                    }
                else
                    {
                    Debug.Log("sss");
                    AudioController.Release(StreamGroup.VOICE);
                        AudioController.PlaySound("hp-121");
                    }


                }
                else if (Actions == Action.icebox)
                {
                    Debug.Log("sss");
                    AudioController.Release(StreamGroup.VOICE);
                    AudioController.PlaySound("hp-120");
                }
                #endregion

                #region TIMERS

                if (gesture.pickedObject == Minus && Actions == Action.timers)
                {
                    Debug.Log("sss");
                    AudioController.PlaySound("bip_02");
                    Timers(-15);

                }

                // Plus is refused once the hour reaches 2, so from below the display can reach
                // 2:00 but go no higher.
                if (gesture.pickedObject == Plus && Actions == Action.timers && hour != 2)
                {

                    Debug.Log("sss");
                    AudioController.PlaySound("bip_01");
                    Timers(15);

                }



                // Enter only works at exactly 2:00. TimerEnd starts a 0.5 s countdown from here.
                // The timer shrinks toward the icebox, and when that finishes it turns back on the
                // icebox animator that PutGlass3InIceBox disabled.
                if (gesture.pickedObject == Enter && Actions == Action.timers && hour == 2 && resultTime == 0)
                {


                    Debug.Log("sss");
                    AudioController.Release(StreamGroup.VOICE);
                    AudioController.PlaySound("timer");
                    AudioController.PlaySound("hp-49");
                    Debug.Log("<color=purple>hp-49</color>");
                    ActiveTap = false;
                    TimerEnd();
                    TimerIce.transform.DOLocalMove(new Vector3(0.01099968f, 0.592f), 2);
                    TimerIce.transform.DOScale(new Vector3(0.07959769f, 0.07478251f), 2).OnComplete(
                        () =>
                        {
                            IceBoxAnimator.enabled = true;
                            IceBoxAnimator.Play("idle");
                        });
                    // In each loaded glass, child sprites are hidden unless they are tagged stics
                    // or ice or named апап_0.
                    foreach (SpriteRenderer i in glass[5].GetComponentsInChildren<SpriteRenderer>())
                    {
                        if (i.tag != "stics" && i.tag != "ice" && i.name != "апап_0")
                            i.enabled = false;

                    }

                    foreach (SpriteRenderer i in glass[4].GetComponentsInChildren<SpriteRenderer>())
                    {
                        if (i.tag != "stics" && i.tag != "ice" && i.name != "апап_0")
                            i.enabled = false;
                    }

                    foreach (SpriteRenderer i in glass[3].GetComponentsInChildren<SpriteRenderer>())
                    {
                        if (i.tag != "stics" && i.tag != "ice" && i.name != "апап_0")
                            i.enabled = false;
                    }




                }
                #endregion

                #region ICEOPEN 

                // Reached once the countdown in TimerEnd hits 0:00. The door opens for the last
                // time, its collider is turned off, and the ice cream sprites appear.
                if (gesture.pickedObject.tag == "icebox" && Actions == Action.icecreambox)
                {
                    Debug.Log("sss");
                    IceBoxAnimator.Play("icedooropen");
                    IceBoxAnimator.GetComponent<BoxCollider2D>().enabled = false;
                    Actions = Action.icecream;
                    foreach (GameObject i in iceCream)
                    {
                     i.GetComponent<SpriteRenderer>().enabled = true;
                    }
                    
                }

                #endregion

                #region ICECREAM TAP
                // Final tap. It sets the EatingController flag and keeps the object tagged
                // DontDestroyFull alive across the scene load. The glasses tween for 2 s. At 2.5 s
                // the ice creams rise and turn over. When the 4 s delay completes, MoveGlassesAway
                // runs and the Eating scene is requested.
                if (gesture.pickedObject.tag == "ice" && Actions == Action.icecream)
                {
                    Debug.Log("sss");
                    EatingController.iceCream = true;
                    ActiveTap = false;
                    DontDestroyOnLoad(GameObject.FindWithTag("DontDestroyFull"));
                    // Moves the blender's sprites to the Default sorting layer.
                    foreach (SpriteRenderer i in OpenBleneder.GetComponentsInChildren<SpriteRenderer>())
                    {
                        i.sortingLayerName = "Default";
                    }
                    glass[5].transform.DOLocalMove(new Vector3(-0.82f, 1.846f), 2);
                    glass[5].transform.DOScale(new Vector3(1.057512f, 1.057512f), 2);
                    glass[4].transform.DOLocalMove(new Vector3(0.246f, 1.841f), 2);
                    glass[4].transform.DOScale(new Vector3(1.057512f, 1.057512f), 2);
                    glass[3].transform.DOLocalMove(new Vector3(1.255f, 1.843f), 2);
                    glass[3].transform.DOScale(new Vector3(1.057512f, 1.057512f), 2);
                    DOVirtual.DelayedCall(2.5f, () =>
                    {
                        iceCream[0].transform.DOLocalMoveY(1, 1).OnComplete(TurnIceCream0);
                        iceCream[1].transform.DOLocalMoveY(1, 1).OnComplete(TurnIceCream1);
                        iceCream[2].transform.DOLocalMoveY(1, 1).OnComplete(TurnIceCream2);
                        

                                 });
                    DOVirtual.DelayedCall(4, MoveGlassesAway).OnComplete(() => { OBTAVEL.SceneLoader.SwitchToScene(Scenes.Eating); });
                }
                #endregion

            }
    }

    #endregion

    #region TIMERS

    /// <summary>
    /// Adds min to the minutes and rolls over into the hour. Example of Plus at 1:45: the minutes
    /// become 60 with hour 1, so hour becomes 2, minutes 0 and the text "00", and the 2:00 check
    /// starts TimerConfirm. Example of Minus at 0:00: the minutes become -15 with hour 0, which
    /// wraps to 12:45. Values of 30 and 45 fall through to the plain ToString branch.
    /// </summary>
    private void Timers(int min)
    {

        resultTime = resultTime + min;
        if (resultTime == 0)
            Secund.GetComponent<TextMesh>().text = "00";
        else if (resultTime == 5)
            Secund.GetComponent<TextMesh>().text = "05";
        else if (resultTime == 10)
            Secund.GetComponent<TextMesh>().text = " 10";
        else if (resultTime == 15)
            Secund.GetComponent<TextMesh>().text = " 15";
        else if (resultTime == 25)
            Secund.GetComponent<TextMesh>().text = "25";
        else if (resultTime == 60 && hour >= 12)
        {
            hour = 0;
            resultTime = 0;
            Secund.GetComponent<TextMesh>().text = "00";
        }
        else if (resultTime == 60)
        {
            hour = hour + 1;
            resultTime = 0;
            Secund.GetComponent<TextMesh>().text = "00";
        }
        else if (resultTime == -15 && hour <= 0)
        {
            hour = 12;
            resultTime = 45;
            Secund.GetComponent<TextMesh>().text = "45";
        }
        else if (resultTime == -15)
        {
            hour = hour - 1;
            resultTime = 45;
            Secund.GetComponent<TextMesh>().text = "45";
        }
        else
            Secund.GetComponent<TextMesh>().text = resultTime.ToString();

        if (resultTime == 0 && hour == 2)
            TimerConfirm();
        // Pads to two characters: hour 2 shows "02", and hour 12 shows " 12".
        if (hour < 10)
            Minutes.text = ("0" + hour.ToString());
        else
            Minutes.text = (" " + hour.ToString());
    }

    #endregion

    /// <summary>
    /// While the display reads 2:00, this turns the digits green and calls itself every 0.3 s to
    /// blink the Enter sprite. Once the time changes, the next pending call takes the else branch:
    /// it turns the digits red, hides Enter, and schedules nothing more. Timers only calls it at
    /// 2:00, so the else branch is reached only through that pending call.
    /// </summary>
    private void TimerConfirm()//анимация для  отображения времени
    {
        if (resultTime == 0 && hour == 2)
        {
            Minutes.GetComponent<TextMesh>().color = new Color32(0, 255, 0, 255);
            Dot.GetComponent<TextMesh>().color = new Color32(0, 255, 0, 255);
            Secund.GetComponent<TextMesh>().color = new Color32(0, 255, 0, 255);
            DOVirtual.DelayedCall(0.3f,
                () =>
                {
                    if (Enter.GetComponent<SpriteRenderer>().enabled)
                    {
                        Enter.GetComponent<SpriteRenderer>().enabled = false;
                    }
                    else
                    {
                        Enter.GetComponent<SpriteRenderer>().enabled = true;
                    }
                    TimerConfirm();

                }
                );
        }
        else
        {
            Minutes.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);
            Secund.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);
            Dot.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);
            Enter.GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    /// <summary>
    /// Counts down by recursion. While the time is not 0:00, it schedules one Timers(-15) step 0.5
    /// s later and then calls itself again. From 2:00 that takes eight steps (1:45, 1:30 and on
    /// down to 0:00), about 4 s. At 0:00 the hp-123 prompt plays, taps reopen, and the icecreambox
    /// step begins.
    /// </summary>
    private void TimerEnd()
    {
        if (hour != 0 || resultTime != 0)
        {
            DOVirtual.DelayedCall(0.5f, () =>
            {
                Timers(-15);
                // Each countdown step also sets the static ActiveTap on Biscuit.
                Biscuit.ActiveTap = true;
                TimerEnd();
            });
        }
        if (resultTime == 0 && hour == 0)
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-123");
            Actions = Action.icecreambox;
            ActiveTap = true;
        }
    }

    /// <summary>
    /// Switching to the Default layer at order 343 changes how the duct draws against the glasses
    /// as it goes down. All three ducts use the same 1 s timings, but only AttachDuct2 reopens
    /// taps.
    /// </summary>
    private void LowerDuct0()
    {
        ducts[0].transform.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        ducts[0].transform.GetComponent<SpriteRenderer>().sortingOrder = 343;
        ducts[0].transform.DOLocalMove(new Vector3(1.931f, 1.963f), 1)
            .OnComplete(AttachDuct0);
    }

    private void LowerDuct1()
    {
        ducts[1].transform.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        ducts[1].transform.GetComponent<SpriteRenderer>().sortingOrder = 343;
        ducts[1].transform.DOLocalMove(new Vector3(3.714f, 1.985f), 1)
            .OnComplete(AttachDuct1);
    }

    private void LowerDuct2()
    {
        ducts[2].transform.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        ducts[2].transform.GetComponent<SpriteRenderer>().sortingOrder = 343;
        ducts[2].transform.DOLocalMove(new Vector3(5.455f, 2.02f), 1)
            .OnComplete(AttachDuct2);
    }

    /// <summary>
    /// Sticks 0 and 2 are turned back to zero rotation while they go down; stick 1 only moves.
    /// </summary>
    private void LowerStick0()
    {
        stics[0].transform.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        stics[0].transform.GetComponent<SpriteRenderer>().sortingOrder = 500;
        stics[0].transform.DORotate(Vector3.zero, 1);
        stics[0].transform.DOLocalMove(new Vector3(1.965f, 1.309f), 1)
            .OnComplete(AttachStick0);
    }

    private void LowerStick1()
    {
        stics[1].transform.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        stics[1].transform.GetComponent<SpriteRenderer>().sortingOrder = 500;
        stics[1].transform.DOLocalMove(new Vector3(3.901f, 1.283f), 1)
            .OnComplete(AttachStick1);
    }

    private void LowerStick2()
    {
        stics[2].transform.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        stics[2].transform.GetComponent<SpriteRenderer>().sortingOrder = 500;
        stics[2].transform.DORotate(Vector3.zero, 1);
        stics[2].transform.DOLocalMove(new Vector3(5.74f, 1.25f), 1)
            .OnComplete(AttachStick2);
    }
    /// <summary>
    /// Shrinks glass 5 to icebox size in its slot; glasses 4 and 3 get their own slots in the next
    /// two methods.
    /// </summary>
    private void PutGlass5InIceBox()
    {
        glass[5].transform.DOLocalMove(new Vector3(3.291f, 1.552f), 1);
        glass[5].transform.DOScale(new Vector3(0.3459778f, 0.3459778f), 1);
    }

    private void PutGlass4InIceBox()
    {
        glass[4].transform.DOLocalMove(new Vector3(3.556f, 1.543f), 1);
        glass[4].transform.DOScale(new Vector3(0.3459778f, 0.3459778f), 1);
    }

    /// <summary>
    /// Glass 3 finishes the loading. One second after it shrinks, the camera is reset to the values
    /// stored in CamSize and the door closes. One second later the icebox animator is switched off,
    /// the timer is brought forward, the step becomes timers, and hp-122 prompts the player.
    /// </summary>
    private void PutGlass3InIceBox()
    {
        glass[3].transform.DOLocalMove(new Vector3(3.796f, 1.538f), 1);
        glass[3].transform.DOScale(new Vector3(0.3459778f, 0.3459778f), 1).OnComplete(
            () =>
            {
                DOVirtual.DelayedCall(1, () =>
                {
                    CamProperties.CamSize.CamProperties(CamProperties.CamSize.CamPosX, CamProperties.CamSize.CamPosY,
                        CamProperties.CamSize.CamOrthoSize, 1);
                    IceBoxAnimator.Play("icedoorclose");
                    DOVirtual.DelayedCall(1, () =>
                    {
                        IceBoxAnimator.enabled = false;
                        TimerIce.transform.DOLocalMove(new Vector3(-4.37f, 0.54f), 1);
                        TimerIce.transform.DOScale(new Vector3(0.7240174f, 0.6802189f), 1);
                        Actions = Action.timers;
                    }).OnComplete(() =>
                    {
                        AudioController.Release(StreamGroup.VOICE);
                        AudioController.PlaySound("hp-122");
                    });
                });
            });
    }

    /// <summary>
    /// Slides the three loaded glasses to x = -20 over 2 s.
    /// </summary>
    private void MoveGlassesAway()
    {
        glass[5].transform.DOLocalMoveX(-20, 2);
        glass[4].transform.DOLocalMoveX(-20, 2);
        glass[3].transform.DOLocalMoveX(-20, 2);


    }


    /// <summary>
    /// Ducts go into glasses 0 to 2, while the sticks below go into glasses 3 to 5.
    /// </summary>
    private void AttachDuct0()
    {
        ducts[0].transform.parent = glass[0].transform;
    }

    private void AttachDuct1()
    {
        ducts[1].transform.parent = glass[1].transform;
    }

    private void AttachDuct2()
    {
        ducts[2].transform.parent = glass[2].transform;
        ActiveTap = true;
    }


    /// <summary>
    /// Each stick is parented to the child named лолл_6 of its glass, so it moves with the glass in
    /// later tweens.
    /// </summary>
    private void AttachStick0()
    {
        stics[0].transform.parent = glass[5].transform.Find("лолл_6").transform;
    }

    private void AttachStick1()
    {
        stics[1].transform.parent = glass[4].transform.Find("лолл_6").transform;
    }

    /// <summary>
    /// Setting transform.parent keeps the world transform and recalculates local scale. Resetting
    /// localScale to 1 afterwards makes every stick take on its new parent's scale.
    /// </summary>
    private void AttachStick2()
    {
        stics[2].transform.parent = glass[3].transform.Find("лолл_6").transform;
        ActiveTap = true;
        Debug.Log("!sss");
        foreach (GameObject i in stics)
        {
            i.transform.localScale = new Vector3(1,1,1);
        }
    }

    /// <summary>
    /// Reparents the ice cream under the object named IceCream found by GameObject.Find, then turns
    /// it 180° about z over 1 s; the next two methods do the same for the other two.
    /// </summary>
    private void TurnIceCream0()
    {
        iceCream[0].transform.SetParent(GameObject.Find("IceCream").transform);
        iceCream[0].transform.DORotate(new Vector3(0f, 0f, 180f), 1);
    }
    private void TurnIceCream1()
    {
        iceCream[1].transform.SetParent(GameObject.Find("IceCream").transform);
        iceCream[1].transform.DORotate(new Vector3(0f, 0f, 180f), 1);


    }

    private void TurnIceCream2()
    {
        iceCream[2].transform.SetParent(GameObject.Find("IceCream").transform);
        iceCream[2].transform.DORotate(new Vector3(0f, 0f, 180f), 1);


    }
}
