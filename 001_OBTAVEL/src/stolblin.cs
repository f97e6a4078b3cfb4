/*
 * Runs a pancake-making scene as a click-driven chain of stages, using Update polling and private
 * flags to decide which clicks count. A click on the pan starts a three-second timer that reveals
 * the pancake and unlocks the filling plates. Picking a filling starts WaitSound, which later
 * unlocks a click on the pancake. That click zooms the camera and starts SiropSound, which sets
 * the flag Update turns into the syrup stage. nextbutton then advances through two arrow presses,
 * the second of which loads the Eating scene, while static flags on Drawline, GetColor and
 * EatingController are read or set along the way.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OBTAVEL;
using OBTAVEL.Audio;

public class stolblin : MonoBehaviour
{
    /// <summary>
    /// Start calls skovoroda.Play right away, so this animator must be assigned before Start runs.
    /// </summary>
    [HideInInspector] public Animator skovoroda, blindobavka, eat, ruka;
    public Ray ray;
    public RaycastHit hit;
    /// <summary>
    /// Seconds summed while activeblin is set; it is not reset here, so the reveal fires once it
    /// reaches 3.
    /// </summary>
    private float timerscv;
    public GameObject blin, arrow, ing, tar;
    public SpriteRenderer blinnext;
    /// <summary>
    /// These objects are destroyed when the syrup stage begins, and the sirop objects are activated
    /// at the same moment.
    /// </summary>
    public GameObject[] ingridient;
    /// <summary>
    /// Activated when the syrup stage begins and destroyed on the first arrow press.
    /// </summary>
    public GameObject[] sirop;
    private float timenextscene;
    /// <summary>
    /// Stage flags: activscovoroda allows one pan click, activeblin runs the reveal timer,
    /// activdobavka allows one filling pick, nextskinblin allows the pancake click, dobavkasirop
    /// starts the syrup stage for one frame, selectnachinka plays the filling prompt once, and
    /// nextscene requests the main scene.
    /// </summary>
    private bool activeblin, activdobavka, nextskinblin, dobavkasirop, selectnachinka, nextscene, activscovoroda, eats;
    /// <summary>
    /// Arrow press counter used by nextbutton: 1 selects the syrup-ending branch, 2 selects leaving
    /// for Eating, and at 3 further presses match no branch.
    /// </summary>
    private int clickarrow;
    public static bool dest;
    public static bool activesirop;
    /// <summary>
    /// Chooses the branch in SiropSound; Start sets it to 1, which selects the syrup-stage branch.
    /// </summary>
    private int kuseat;
    public AudioSource AudioLangSource;
    /// <summary>
    /// Key of the chosen filling, set on a plate click and read by WaitSound to pick the matching
    /// voice line.
    /// </summary>
    private string dobavka;

    private UnityEngine.Camera _mainCamera;

    private void Awake()
    {
      
    }

    void Start()
    {
        // Cached once; every raycast and the zoom tween use this camera, so the scene needs a
        // camera tagged MainCamera.
        _mainCamera = Camera.main;
        skovoroda.Play("idle");
        activeblin = false;
        activdobavka = false;
        nextskinblin = false;
        // Wide view for the cooking stage; the pancake click later tweens it down to 2.5.
        _mainCamera.orthographicSize = 4f;
        clickarrow = 1;
        dest = false;
        nextscene = false;
        activscovoroda = true;
        eats = false;
        kuseat = 1;
        selectnachinka = true;
        // Keeps the device screen from dimming while this scene runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Physics.Raycast is the 3D query, so the pan, plates and pancake need 3D colliders
            // for clicks to register.
            ray = _mainCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                // activscovoroda is cleared here, so only the first pan click starts cooking.
                if (hit.collider.gameObject.name == "сковорода" && activscovoroda == true)
                {
                    Debug.Log(1);
                    skovoroda.Play("skovorodatarelka");
                    activeblin = true;
                    activscovoroda = false;
                }
                // Plates respond only after the reveal timer sets activdobavka, and each branch
                // clears it, so only the first filling picked counts.
                if (activdobavka == true)
                {
                    // WaitSound runs immediately up to its first yield but reads dobavka only
                    // after that wait, so assigning dobavka on the following line is still in
                    // time. The filling effect sound below is not gated by the sound setting.
                    if (hit.collider.gameObject.name == "тарелка с клубникой")
                    {
                        if (GameSettings.IsSoundsEnabled())
                        {
                            AudioController.Release(StreamGroup.VOICE);
                            AudioController.PlaySound("hp-17", StreamGroup.FX, 1, false);
                        }
                        StartCoroutine(WaitSound());
                        dobavka = "klubnika";
                        blindobavka.Play("klubnika");                      
                        activdobavka = false;
                        AudioController.PlaySound("filling", StreamGroup.FX);
                    }
                    if (hit.collider.gameObject.name == "тарелка с колбасой")
                    {
                        if (GameSettings.IsSoundsEnabled())
                        {
                            AudioController.Release(StreamGroup.VOICE);
                            AudioController.PlaySound("hp-17", StreamGroup.FX, 1, false);
                        }
                        StartCoroutine(WaitSound());
                        dobavka = "kolbasa";
                        blindobavka.Play("kolbasa");                      
                        activdobavka = false;
                        AudioController.PlaySound("filling", StreamGroup.FX);
                    }
                    if (hit.collider.gameObject.name == "тарелка с малиной")
                    {
                        if (GameSettings.IsSoundsEnabled())
                        {
                            AudioController.Release(StreamGroup.VOICE);
                            AudioController.PlaySound("hp-17", StreamGroup.FX, 1, false);
                        }
                        StartCoroutine(WaitSound());
                        dobavka = "malina";
                        blindobavka.Play("malina");                      
                        activdobavka = false;
                        AudioController.PlaySound("filling", StreamGroup.FX);
                    }
                    if (hit.collider.gameObject.name == "тарелка с яблоками")
                    {
                        if (GameSettings.IsSoundsEnabled())
                        {
                            AudioController.Release(StreamGroup.VOICE);
                            AudioController.PlaySound("hp-17", StreamGroup.FX, 1, false);
                        }
                        StartCoroutine(WaitSound());
                        dobavka = "yabloko";
                        blindobavka.Play("yabloko");
                        activdobavka = false;
                        AudioController.PlaySound("filling", StreamGroup.FX);
                    }
                    if (hit.collider.gameObject.name == "тарелка с бананом")
                    {
                        if (GameSettings.IsSoundsEnabled())
                        {
                            AudioController.Release(StreamGroup.VOICE);
                            AudioController.PlaySound("hp-17", StreamGroup.FX, 1, false);
                        }
                        StartCoroutine(WaitSound());
                        dobavka = "banan";
                        blindobavka.Play("banan");                      
                        activdobavka = false;
                        AudioController.PlaySound("filling", StreamGroup.FX);
                    }
                    if (hit.collider.gameObject.name == "тарелка с творогом")
                    {
                        if (GameSettings.IsSoundsEnabled())
                        {
                            AudioController.Release(StreamGroup.VOICE);
                            AudioController.PlaySound("hp-17", StreamGroup.FX, 1, false);
                        }
                        StartCoroutine(WaitSound());
                        dobavka = "tvorog";
                        blindobavka.Play("tvorog");                      
                        activdobavka = false;
                        AudioController.PlaySound("filling", StreamGroup.FX);
                    }
                }
                // Accepted only after WaitSound sets nextskinblin; the original pancake is
                // destroyed and blinnext shown in its place.
                if (hit.collider.gameObject.name == "блин" && nextskinblin == true)
                {
                    Destroy(blin);
                    blinnext.gameObject.SetActive(true);
                    nextskinblin = false;
                    // DOTween zoom from the current size (4 from Start) to 2.5 over one second
                    // with linear easing.
                    _mainCamera.DOOrthoSize(2.5f,1).SetEase(Ease.Linear);
                    StartCoroutine(SiropSound());
                }
            }
        }

        // Set by SiropSound and cleared at the end of this block, so the syrup setup runs on
        // exactly one frame.
        if (dobavkasirop == true)
        {
            if(GameSettings.IsSoundsEnabled())
            {
                AudioController.Release(StreamGroup.VOICE);
                AudioController.PlaySound("hp-25", StreamGroup.FX);
            }
            foreach (var item in ingridient)
            {
                Destroy(item);
            }
            foreach (var item in sirop)
            {
                item.SetActive(true);
            }
            ruka.Play("ryka2");
            arrow.SetActive(true);
            // Public static flag that stays true until the first arrow press clears it.
            activesirop = true;
            dobavkasirop = false;
        }


        // Reveal timer: adds frame time while activeblin is set; for example at 60 fps it fires
        // after about 180 frames, shows the pancake and opens the filling plates.
        if (activeblin == true)
        {
            timerscv += Time.deltaTime;
            if (timerscv >= 3)
            {
                Debug.Log(1);
                blin.SetActive(true);
                blindobavka.Play("idle");
                activdobavka = true;
                activeblin = false;
                // selectnachinka makes the filling prompt hp-16 play only on the first reveal.
                if (selectnachinka == true)
                {
                    if (GameSettings.IsSoundsEnabled())
                    {
                        AudioController.Release(StreamGroup.VOICE);
                        AudioController.PlaySound("hp-16", StreamGroup.FX);
                    }
                    selectnachinka = false;
                }
            }
        }

        // Polled every frame, so while Drawline.ar is true the arrow is forced visible; this is
        // why nextbutton clears Drawline.ar when it hides the arrow.
        if (Drawline.ar == true)
        {
            arrow.SetActive(true);
        }

        // Set by SiropSound's kuseat == 4 branch; SwitchToScene is called on every frame while
        // this stays true.
        if (nextscene == true)
        {
            SceneLoader.SwitchToScene(Scenes.main);
            Debug.Log("asad");
        }

    }
    /// <summary>
    /// Waits for the length of a voice clip looked up by name, then advances a stage: kuseat 4
    /// requests the main scene, kuseat 1 starts the syrup stage through dobavkasirop, and any other
    /// value ends without effect. The wait is not gated by the sound setting, so the delay is the
    /// same with sounds off.
    /// </summary>
    IEnumerator SiropSound()
    {
        if (kuseat == 4)
        {
            yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-35", true).length);
            Debug.Log(nextscene);
            nextscene = true;
        }

        else if (kuseat == 1)
        {
            yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-24", true).length);
            dobavkasirop = true;
            Debug.Log("ds");
        }
        
    }

    /// <summary>
    /// Runs after a filling pick. With sounds on it waits out hp-17 and plays the voice line for
    /// the chosen filling. In every case it then waits two more seconds, unlocks the pancake click
    /// through nextskinblin and plays prompt hp-24, so with sounds off the whole delay is just 2
    /// seconds.
    /// </summary>
    IEnumerator WaitSound()
    {        
        if (GameSettings.IsSoundsEnabled())
        {
            yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-17", true).length);
            AudioController.Release(StreamGroup.VOICE);
            // Keys match the strings assigned in the plate branches of Update; an unmatched key
            // plays nothing.
            switch (dobavka)
            {
                case "banan":
                    AudioController.PlaySound("hp-18", StreamGroup.FX, 1, false);
                    break;
                case "klubnika":
                    AudioController.PlaySound("hp-19", StreamGroup.FX, 1, false);
                    break;
                case "malina":
                    AudioController.PlaySound("hp-20", StreamGroup.FX, 1, false);
                    break;
                case "yabloko":
                    AudioController.PlaySound("hp-21", StreamGroup.FX, 1, false);
                    break;
                case "tvorog":
                    AudioController.PlaySound("hp-22", StreamGroup.FX, 1, false);
                    break;
                case "kolbasa":
                    AudioController.PlaySound("hp-23", StreamGroup.FX, 1, false);
                    break;
            }

            
        }
        yield return new WaitForSeconds(2f);
        nextskinblin = true;
        if (GameSettings.IsSoundsEnabled())
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound("hp-24", StreamGroup.FX);
        }
    }

    /// <summary>
    /// Acts according to clickarrow on each call, so repeated presses step through the ending
    /// stages in order.
    /// </summary>
    public void nextbutton()
    {
        Debug.Log(clickarrow);
        // First press ends the syrup stage: it removes the syrup objects and the pan and disables
        // GetColor.razreshitnalivat. Drawline.ar is cleared before the arrow is hidden so Update
        // does not show it again, then ing is shown and the hand animation plays.
        if (clickarrow == 1)
        {
            foreach (var item in sirop)
            {
                Destroy(item);
            }
            if (GameSettings.IsSoundsEnabled())
            {
                AudioController.Release(StreamGroup.VOICE);
                AudioController.PlaySound("hp-33", StreamGroup.FX);
            }
            Destroy(skovoroda.gameObject);
            GetColor.razreshitnalivat = false;
            Drawline.ar = false;
            arrow.SetActive(false);
            ing.SetActive(true);
            ruka.Play("rykaing");
            activesirop = false;
            clickarrow++;
        }
        else if (clickarrow == 2)
        {
            // clickarrow moves to 3 first, so later presses match no branch; the arrow's Image is
            // disabled while its GameObject stays active.
            clickarrow++;
            Drawline.ar = false;
            arrow.GetComponent<Image>().enabled = false;
            // With sounds on, NextScene delays the switch until hp-34 finishes; with sounds off
            // the same three steps run at once.
            if (GameSettings.IsSoundsEnabled())
            {
                AudioController.Release(StreamGroup.VOICE);
                AudioController.PlaySound("hp-34", StreamGroup.FX);
                StartCoroutine(NextScene());
            }
            else
            {
                // The object tagged DontDestroy is kept through the load, and
                // EatingController.blin is set before the switch.
                DontDestroyOnLoad(GameObject.FindWithTag("DontDestroy"));
                EatingController.blin = true;
                SceneLoader.SwitchToScene(Scenes.Eating);

            }


            // These run as soon as either path starts; on the coroutine path the scene switch
            // happens later.
            dest = true;
            eats = true;
        }
    }

    /// <summary>
    /// Waits for the hp-34 clip length, then repeats the direct path: keep the DontDestroy object,
    /// set EatingController.blin, load Eating.
    /// </summary>
    IEnumerator NextScene()
    {
        yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-34", true).length);
        DontDestroyOnLoad(GameObject.FindWithTag("DontDestroy"));
        EatingController.blin = true;
        SceneLoader.SwitchToScene(Scenes.Eating);
    }
}
