/*
 * Runs a tap-driven baking sequence. Each tap is matched against the current Action step and the
 * tapped object, plays the matching Animator clip and may move the step forward. The static
 * Biscuit.ActiveTap flag is cleared by each accepted step and blocks further steps until something
 * sets it true again. Taps arrive two ways, from the EasyTouch On_TouchStart event into Tap and
 * from a mouse raycast in Update into Tap1, and both apply the same rules. In the timer step, plus
 * and minus change resultTime through Timers, TimerConfirm blinks enter at 30, and enter starts
 * TimerEnd, which counts down to zero and then loads the BiscuitDecoration scene.
 */
using CamProperties;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;

public class BiscuitOven : MonoBehaviour
{
    /// <summary>
    /// Steps in order. Within this class, taps move miska to forms and forms to biscuit. Oven and
    /// timer are never assigned here, so those steps begin only when the public Actions field is
    /// set, for example through Instance.
    /// </summary>
    public enum Action
    {
        miska, forms, biscuit, oven, timer
    }

    public static BiscuitOven Instance;
    public Ray ray;
    public RaycastHit2D hit;


    public Animator miska;
    public Animator forms;
   
    public Animator oven1;
    public Animator oven2;

    public GameObject biscuit;

    public GameObject bisc1;
    public GameObject bisc2;

    public GameObject timerOven;
    public GameObject plus, minus, minute, secund, dot;

    public GameObject enter;
    /// <summary>
    /// Set once enter is accepted at 30; after that a second enter and any minus press are refused.
    /// </summary>
    bool haveOver;

    public GameObject bisc3, bisc4, par;


    /// <summary>
    /// miscacount counts accepted bowl taps and picks the biscuit clip: exactly 1 plays "biscuit",
    /// and any other count plays "biscuit1". ovencount counts trays sent into the oven.
    /// </summary>
    public int miscacount, ovencount;
    /// <summary>
    /// Timer value in steps of 5, starting at 0; enter is accepted only at exactly 30.
    /// </summary>
    public int resultTime;

    public Action Actions;

    void Start()
    {
        Instance = this;
        Actions = Action.miska;
        Biscuit.ActiveTap = true;
        // TextMesh sorting lives on its MeshRenderer, so order 1000 on sorting layer "layer0"
        // draws the digits in front of lower-ordered renderers on that layer.
        minute.GetComponent<MeshRenderer>().sortingOrder = 1000;
        secund.GetComponent<MeshRenderer>().sortingOrder = 1000;
        dot.GetComponent<MeshRenderer>().sortingOrder = 1000;

        minute.GetComponent<MeshRenderer>().sortingLayerName = "layer0";
        secund.GetComponent<MeshRenderer>().sortingLayerName = "layer0";
        dot.GetComponent<MeshRenderer>().sortingLayerName = "layer0";




        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-102", StreamGroup.FX, 1, false);

        CamSize.CamStartProperties(Camera.main);
        CamSize.CamProperties(-7, 2, Pos.X, 2);

    }

    /// <summary>
    /// Tap1 runs on the frame the button goes down, so both it and the EasyTouch Tap can react to
    /// the same press; Biscuit.ActiveTap is what stops a step firing twice.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Tap1();
        }
    }



    void OnEnable()
    {
        EasyTouch.On_TouchStart += Tap;
    }

    void OnDisable()
    {
        EasyTouch.On_TouchStart -= Tap;
    }


    void Tap(Gesture gesture)
    {
        // Ignores taps over UI, taps that pick nothing and every tap while ActiveTap is false.
        if ((!gesture.pickedUIElement) && (gesture.pickedObject != null) && ( Biscuit.ActiveTap))
        {
            if (gesture.pickedObject.tag == "miska" && Actions == Action.miska)
            {
                miska.Play("miskaDough");
                Biscuit.ActiveTap = false;
                Actions = Action.forms;

                miscacount++;
            }

            if (gesture.pickedObject.tag == "forms" && Actions == Action.forms)
            {
                forms.Play("form");
                Biscuit.ActiveTap = false;
                Actions = Action.biscuit;
            }

            // The biscuit step leaves Actions unchanged and only clears ActiveTap. It zooms the
            // camera and picks the clip by the number of bowl taps.
            if (gesture.pickedObject == biscuit && Actions == Action.biscuit)
            {
                CamSize.CamProperties(-4, 4, Pos.X, 1);

                if (miscacount == 1)
                {
                    biscuit.GetComponent<Animator>().Play("biscuit");
                }
                else
                {
                    biscuit.GetComponent<Animator>().Play("biscuit1");
                }
            
                Biscuit.ActiveTap = false;

            }


            // Each tray disables its own BoxCollider2D, so it is sent in only once even after
            // ActiveTap is true again.
            if (gesture.pickedObject.name == "противень" && Actions == Action.oven)
            {
                gesture.pickedObject.GetComponent<BoxCollider2D>().enabled = false;
                oven1.Play("oven1");
                Biscuit.ActiveTap = false;
                ovencount++;

            }

            if (gesture.pickedObject.name == "противень1" && Actions == Action.oven)
            {
                gesture.pickedObject.GetComponent<BoxCollider2D>().enabled = false;
                oven2.Play("oven2");
                Biscuit.ActiveTap = false;
                ovencount++;

            }

            // Plus is refused at 30. From 0, six presses step through 5, 10, 15, 20, 25 and 30,
            // and reaching 30 starts the blinking in TimerConfirm.
            if (gesture.pickedObject == plus && Actions == Action.timer && resultTime != 30)
            {
                Timers(5);

                AudioController.PlaySound("bip_01", StreamGroup.FX, 1, false);

            }

            // Minus is refused at 0 and after enter. From 30 it drops to 25, and the next
            // TimerConfirm callback sees a value other than 30 and ends the blinking.
            if (gesture.pickedObject == minus && Actions == Action.timer && resultTime != 0 && !haveOver)
            {
                AudioController.PlaySound("bip_02", StreamGroup.FX, 1, false);
                Timers(-5);

            }

            // Enter counts only at exactly 30 and only once, guarded by haveOver. It starts the
            // countdown, turns the digits red, hides the button and tweens the timer display over
            // 2 seconds to a fixed scale and local position.
            if (gesture.pickedObject == enter && Actions == Action.timer && resultTime == 30)
            {
                if (haveOver)
                {
                    return;
                }

                AudioController.PlaySound("timer", StreamGroup.FX, 1, false);
                TimerEnd();
                minute.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);
                secund.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);
                dot.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);

                enter.GetComponent<SpriteRenderer>().enabled = false;
                timerOven.transform.DOScale(new Vector3(0.05904626f, 0.05547431f), 2);
                timerOven.transform.DOLocalMove(new Vector3(2.679f, -0.779f), 2);


                AudioController.Release(StreamGroup.VOICE);
                AudioController.PlaySound("hp-49", StreamGroup.FX, 1, false);
                Debug.Log("<color=purple>hp-49</color>");
                haveOver = true;
            }
        }
    }

    /// <summary>
    /// Same steps as Tap, but the target is the first collider hit by a ray cast upward from the
    /// pointer's world point. Unlike Tap, it does not check for a UI element under the pointer.
    /// </summary>
    void Tap1()
    {

        hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.up);
        
        if (hit.collider != null)
        {
            if (hit.collider != null && Biscuit.ActiveTap)
            {
                if (hit.collider.gameObject.tag == "miska" && Actions == Action.miska)
                {
                    miska.Play("miskaDough");
                    Biscuit.ActiveTap = false;
                    Actions = Action.forms;

                    miscacount++;
                }

                if (hit.collider.gameObject.tag == "forms" && Actions == Action.forms)
                {
                    forms.Play("form");
                    Biscuit.ActiveTap = false;
                    Actions = Action.biscuit;
                }

                if (hit.collider.gameObject == biscuit && Actions == Action.biscuit)
                {
                    CamSize.CamProperties(-4, 4, Pos.X, 1);

                    if (miscacount == 1)
                    {
                        biscuit.GetComponent<Animator>().Play("biscuit");
                    }
                    else
                    {
                        biscuit.GetComponent<Animator>().Play("biscuit1");
                    }
                    Biscuit.ActiveTap = false;
                }

                if (hit.collider.gameObject.name == "противень" && Actions == Action.oven)
                {
                    hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    oven1.Play("oven1");
                    Biscuit.ActiveTap = false;
                    ovencount++;

                }

                if (hit.collider.gameObject.name == "противень1" && Actions == Action.oven)
                {
                    hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    oven2.Play("oven2");
                    Biscuit.ActiveTap = false;
                    ovencount++;

                }

                if (hit.collider.gameObject == plus && Actions == Action.timer && resultTime != 30)
                {
                    Timers(5);
                    AudioController.PlaySound("bip_01", StreamGroup.FX, 1, false);

                }

                if (hit.collider.gameObject == minus && Actions == Action.timer && resultTime != 0 && !haveOver)
                {
                    AudioController.PlaySound("bip_02", StreamGroup.FX, 1, false);

                    Timers(-5);

                }

                if (hit.collider.gameObject == enter && Actions == Action.timer && resultTime == 30)
                {
                    if (haveOver)
                    {
                        return;
                    }

                    AudioController.PlaySound("timer", StreamGroup.FX, 1, false);

                    TimerEnd();
                    minute.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);
                    secund.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);
                    dot.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);

                    enter.GetComponent<SpriteRenderer>().enabled = false;
                    timerOven.transform.DOScale(new Vector3(0.05904626f, 0.05547431f), 2);
                    timerOven.transform.DOLocalMove(new Vector3(2.679f, -0.779f), 2);

                    AudioController.Release(StreamGroup.VOICE);
                    AudioController.PlaySound("hp-49", StreamGroup.FX, 1, false);
                    Debug.Log("<color=purple>hp-49</color>");
                    haveOver = true;
                }
            }
        }

    }

    /// <summary>
    /// Adds min to resultTime, wraps it and writes the minute digits: 65 becomes 0 and -5 becomes
    /// 60. 0 and 5 are zero-padded, 10 and 15 get a leading space, and other values print as they
    /// are, so 20 shows "20". Landing on exactly 30 calls TimerConfirm.
    /// </summary>
    void Timers(int min)
    {
        resultTime += min;

        if (resultTime == 0)
        {
            minute.GetComponent<TextMesh>().text = "00";
        }
        else if (resultTime == 5)
        {
            minute.GetComponent<TextMesh>().text = "05";
        }
        else if (resultTime == 10)
        {
            minute.GetComponent<TextMesh>().text = " 10";
        }
        else if (resultTime == 15)
        {
            minute.GetComponent<TextMesh>().text = " 15";
        }
        else if (resultTime == 25)
        {
            minute.GetComponent<TextMesh>().text = "25";
        }
        else if (resultTime == 65)
        {
            resultTime = 0;
            minute.GetComponent<TextMesh>().text = "00";
        }
        else if (resultTime == -5)
        {
            resultTime = 60;
            minute.GetComponent<TextMesh>().text = "60";
        }
        else
        {
            minute.GetComponent<TextMesh>().text = resultTime.ToString();
        }



        if (resultTime == 30)
        {
            TimerConfirm();
        }
    }

    /// <summary>
    /// Self-rescheduling loop. While resultTime is 30, it paints the digits green and every 0.3
    /// seconds toggles the enter sprite before checking again. The first check that finds another
    /// value paints them red, hides enter and stops. Each arrival at 30 through Timers starts its
    /// own loop.
    /// </summary>
    void TimerConfirm()
    {
        if (resultTime == 30)
        {
            minute.GetComponent<TextMesh>().color = new Color32(0, 255, 0, 255);
            dot.GetComponent<TextMesh>().color = new Color32(0, 255, 0, 255);
            secund.GetComponent<TextMesh>().color = new Color32(0, 255, 0, 255);

            DOVirtual.DelayedCall(.3f, () =>
            {

                if (enter.GetComponent<SpriteRenderer>().enabled == true)
                {
                    enter.GetComponent<SpriteRenderer>().enabled = false;
                }
                else
                {
                    enter.GetComponent<SpriteRenderer>().enabled = true;
                }

                TimerConfirm();
            });
        }
        else
        {
            minute.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);
            secund.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);
            dot.GetComponent<TextMesh>().color = new Color32(255, 0, 0, 255);

            enter.GetComponent<SpriteRenderer>().enabled = false;

        }

    }

    /// <summary>
    /// Countdown: while resultTime is not 0, it schedules a -5 step through Timers every 0.5
    /// seconds, restores ActiveTap and calls itself again. From 30 that takes six steps, so 0 comes
    /// about 3 seconds after enter. That call plays "openoven" on the object named "плита", swaps
    /// the visible biscuit objects and loads BiscuitDecoration 3 seconds later.
    /// </summary>
    void TimerEnd()
    {
        if (resultTime != 0)
        {
            DOVirtual.DelayedCall(.5f, () =>
            {
                Timers(-5);
                Biscuit.ActiveTap = true;
                TimerEnd();
            });
        }

        if (resultTime == 0)
        {
            GameObject.Find("плита").GetComponent<Animator>().Play("openoven");
            bisc3.SetActive(true);
            bisc1.SetActive(false);
            bisc4.SetActive(true);
            par.SetActive(true);
            bisc2.SetActive(false);
            DOVirtual.DelayedCall(3, () =>
            {
               SceneLoader.SwitchToScene(Scenes.BiscuitDecoration);
            });


        }
    }
}
