using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

/// <summary>
/// The biscuit mixing scene's controller: each ingredient is a tap on its tagged object in the
/// order of the stages, then the fridge and its timer lead to the oven scene. A tap clears
/// ActiveTap, and the events of the clip it plays (EventSoundController) open it again.
/// </summary>
public class Biscuit : MonoBehaviour
{
    public enum Stage
    {
        egs,
        sugar,
        salt,
        mixer,
        flour,
        soda,
        lime,
        mixingdough,
        icebox,
        timer
    }

    public static Biscuit Instance;

    /// <summary>
    /// Static, so it is shared with the oven scene, which reads and clears the same gate.
    /// </summary>
    public static bool ActiveTap;

    public int egsnum;

    public GameObject SodaEffect;

    public Animator Mixer;

    public Animator Miska;

    public Animator Icebox;

    public GameObject Timer;

    public Stage Action;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Static, so it keeps the value the last scene left.
        ActiveTap = true;
    }

    private void OnEnable()
    {
        EasyTouch.On_TouchStart += Tap;
    }

    private void OnDisable()
    {
        EasyTouch.On_TouchStart -= Tap;
    }

    private void Tap(Gesture gesture)
    {
        if (gesture.pickedObject != null)
            if (ActiveTap)
            {
                // Two eggs; EndEgsBiscuit gives the second one its own line.
                if (gesture.pickedObject.tag == "egs" && Action == Stage.egs)
                {
                    gesture.pickedObject.GetComponent<BoxCollider2D>().enabled = false;
                    gesture.pickedObject.GetComponent<Animator>().Play("egs");
                    ActiveTap = false;
                    egsnum += 1;
                    if (egsnum == 2)
                        Action = Stage.sugar;
                }
                else if (gesture.pickedObject.tag == "sugar" && Action == Stage.sugar)
                {
                    gesture.pickedObject.GetComponent<Animator>().Play("sugar");
                    ActiveTap = false;
                    Action = Stage.salt;
                }
                else if (gesture.pickedObject.tag == "salt" && Action == Stage.salt)
                {
                    gesture.pickedObject.GetComponent<Animator>().Play("salt");
                    ActiveTap = false;
                    Action = Stage.mixer;
                }
                else if (gesture.pickedObject.tag == "mixer" && Action == Stage.mixer)
                {
                    Mixer.Play("mixer");
                    ActiveTap = false;
                    Action = Stage.flour;
                }
                else if (gesture.pickedObject.tag == "flour" && Action == Stage.flour)
                {
                    gesture.pickedObject.GetComponent<Animator>().Play("flourBiscuit");
                    ActiveTap = false;
                    Action = Stage.soda;
                }
                else if (gesture.pickedObject.tag == "soda" && Action == Stage.soda)
                {
                    gesture.pickedObject.GetComponent<Animator>().Play("soda");
                    ActiveTap = false;
                    Action = Stage.lime;
                }
                // EndUpgradeMixer moves on to mixingdough.
                else if (gesture.pickedObject.tag == "lime" && Action == Stage.lime)
                {
                    gesture.pickedObject.GetComponent<Animator>().Play("lime");
                    ActiveTap = false;
                }
                else if (gesture.pickedObject.tag == "mixer" && Action == Stage.mixingdough)
                {
                    Mixer.Play("mixingdough");
                    ActiveTap = false;
                    Action = Stage.icebox;
                }
                else if (gesture.pickedObject.tag == "icebox" && Action == Stage.icebox)
                {
                    Icebox.Play("icebox");
                    ActiveTap = false;
                    Action = Stage.timer;
                }
                // The oven scene loads when the timer has rung.
                else if (gesture.pickedObject.tag == "timer" && Action == Stage.timer)
                {
                    ActiveTap = false;
                    AudioController.PlaySound("timer");
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("timer", false).length, () => { SceneLoader.SwitchToScene(Scenes.duhovka); });
                }
            }
    }
}
