/*
 * Runs a menu scene where clicking one of four tagged objects picks a level. A physics raycast
 * from the mouse maps the hit tag to a level number. The Wait coroutine then pulses the clicked
 * object, plays the matching voice line and switches scene. On start a greeting chosen by
 * EatingController.IsEating plays, and WaitSound chains further lines unless a click clears
 * talkhrandmama first. Helpsroutine pulses a random menu object every ten seconds until a click
 * clears IsHelp. A single persistent go_to_main object is created once and hidden while this
 * component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using OBTAVEL;
using Audio = OBTAVEL.Audio;

public class Menu : MonoBehaviour {
    public GameObject menuBlin;
    public GameObject menuTort;

    public GameObject menuKeks;

    public GameObject menuZnakVoprosa;

    public Ray ray;

    public RaycastHit hit;

    /// <summary>
    /// Stays true until any menu object is clicked; WaitSound checks it between voice lines, so a
    /// click cuts off the rest of the greeting chain.
    /// </summary>
    private bool talkhrandmama;
    public AudioSource AudioLangSource;

    float sw = Screen.width, sh = Screen.height;

    public float time;

    /// <summary>
    /// Set by Wait once a choice is made; while true, Update ignores clicks, so only the first pick
    /// leads to a scene switch.
    /// </summary>
    public bool blok;

    /// <summary>
    /// Level picked by the last click: 1 for blin, 2 for keks, 3 for tort, 4 for znak; Wait
    /// switches on it to choose the scene.
    /// </summary>
    public int level;

    public Animator pepaAnim;

    public Animator pepamom;
    public GameObject peppa;

    private string BackMusic = "GameBackground";

    private void Awake() {
        // go_to_main is static, so only the first Menu creates it; DontDestroyOnLoad keeps it
        // across scene switches, and every later Menu reuses that same object.
        if (go_to_main == null) {
            go_to_main = Instantiate(go_to_main_prefab);
            DontDestroyOnLoad(go_to_main);
        }
    }

    private void OnEnable() {
        // Hidden while this component is enabled and shown again when it is disabled or destroyed,
        // so it is visible outside this menu but not in it.
        go_to_main.SetActive(false);
    }

    private void OnDisable() {
        go_to_main.SetActive(true);
    }

    void Start () {
       
        // Undoes any pause left by a previous scene: time runs at normal speed and audio is
        // unpaused.
        Time.timeScale = 1;
        AudioListener.pause = false;

        IsHelp = true;

        // The order of these four adds fixes the indices 0 to 3 that Helpsroutine picks from at
        // random.
        ListGm = new List<GameObject>();

        ListGm.Add(menuBlin);
        ListGm.Add(menuTort);
        ListGm.Add(menuKeks);
        ListGm.Add(menuZnakVoprosa);

        talkhrandmama = true;
        Debug.Log(Audio.LanguageAudio.GetSoundByName(BackMusic));

        // On a return from eating, hp-35 plays even with sounds disabled; otherwise hp-1 plays
        // only when sounds are enabled. WaitSound waits on the length of the same clip.
        if (!EatingController.IsEating) {
            if (GameSettings.IsSoundsEnabled()) {
                pepaAnim.SetTrigger("idle_talk");
                AudioController.PlaySound("hp-1", StreamGroup.FX);
            }
        } else {
            if (GameSettings.IsSoundsEnabled()) {
                pepaAnim.SetTrigger("idle_talk");
            }
            
            AudioController.PlaySound("hp-35", StreamGroup.FX);
        }
        pepamom.Play("idle");
        countblin.count = 0;
        StartCoroutine(WaitSound());
        // Keeps the device screen from sleeping while the menu waits for a choice.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Helps();
        // Removes an object tagged "bank" if one exists in the loaded scenes.
        Destroy(GameObject.FindWithTag("bank"));
    }

    void Update()
    {
      
        if (!blok)
        {
            if (Input.GetMouseButtonDown(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // Only colliders within 100 units of the camera count, and hits on objects with
                // any other tag do nothing.
                if (Physics.Raycast(ray, out hit, 100))
                {
                    // Each branch puts pepaAnim to idle and releases the FX stream before gm-3 so
                    // clips don't overlap. It then starts Wait and clears talkhrandmama to end the
                    // greeting chain.
                    if (hit.collider.gameObject.tag == "blin")
                    {
                        pepaAnim.SetTrigger("idle");
                        if (GameSettings.IsSoundsEnabled())
                        {
                            AudioController.Release(StreamGroup.FX);
                            AudioController.PlaySound("gm-3", StreamGroup.FX);
                            pepamom.Play("idle_talk");
                        }

                        Debug.Log("blin");
                        StartCoroutine(Wait());
                        Debug.Log(time);
                        talkhrandmama = false;
                        level = 1;
                    }
                    if (hit.collider.gameObject.tag == "tort")
                    {
                        pepaAnim.SetTrigger("idle");
                        if (GameSettings.IsSoundsEnabled())
                        {
                            AudioController.Release(StreamGroup.FX);
                            AudioController.PlaySound("gm-3", StreamGroup.FX);

                            Debug.Log("tort");
                            pepamom.Play("idle_talk");
                        }

                        StartCoroutine(Wait());

                        talkhrandmama = false;
                        level = 3;
                    }
                    if (hit.collider.gameObject.tag == "keks")
                    {
                        pepaAnim.SetTrigger("idle");

                        if (GameSettings.IsSoundsEnabled())
                        {
                            AudioController.Release(StreamGroup.FX);
                            AudioController.PlaySound("gm-3", StreamGroup.FX);
                            Debug.Log("keks");
                            pepamom.Play("idle_talk");
                        }

                        StartCoroutine(Wait());

                        level = 2;
                        talkhrandmama = false;
                    }
                    if (hit.collider.gameObject.tag == "znak")
                    {
                        pepaAnim.SetTrigger("idle");

                        if (GameSettings.IsSoundsEnabled()) {
                            AudioController.Release(StreamGroup.FX);
                            AudioController.PlaySound("gm-3", StreamGroup.FX);
                            pepamom.Play("idle_talk");
                        }

                        StartCoroutine(Wait());
                        level = 4;
                        Debug.Log("znak");
                        talkhrandmama = false;
                      
                    }
                }

            }
        }
    }

    IEnumerator WaitSound()
    {
        if (!EatingController.IsEating) {
            // Waits for the full length of the greeting clip, looked up by name on
            // Audio.LanguageAudio.
            yield return new WaitForSeconds(Audio.LanguageAudio.GetSoundByName("hp-1").length);

            if (talkhrandmama && GameSettings.IsSoundsEnabled()) {
                pepaAnim.SetTrigger("idle");
                pepamom.Play("idle_talk");
                AudioController.PlaySound("gm-1", StreamGroup.FX);

                yield return new WaitForSeconds(Audio.LanguageAudio.GetSoundByName("gm-1").length);
                // A click during gm-1 stops the chain here, so gm-2 never plays over the level's
                // voice line.
                if (!talkhrandmama) yield break;

                AudioController.PlaySound("gm-2", StreamGroup.FX);

                yield return new WaitForSeconds(Audio.LanguageAudio.GetSoundByName("gm-2").length);
                if (!talkhrandmama) yield break;

                pepamom.SetTrigger("gotoidle");
            }
        } else {
            yield return new WaitForSeconds(Audio.LanguageAudio.GetSoundByName("hp-35").length);

            if (talkhrandmama && GameSettings.IsSoundsEnabled()) {
                pepaAnim.SetTrigger("idle");
            }
        }
    }

    public IEnumerator Wait()
    {
        // A zero-second wait still resumes in a later frame, so the rest runs outside the Update
        // call that started it.
        yield return new WaitForSeconds(0f);
        IsHelp = false;
        // Pulses the clicked object. A 0.2 s scale to 1.1 with two yoyo loops grows it and shrinks
        // it back once, 0.4 s in all.
        hit.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetLoops(2, LoopType.Yoyo);
        blok = true;
        
        if (GameSettings.IsSoundsEnabled()) {
            // With sounds off no gm-3 was played, so the scene switch follows without waiting.
            yield return new WaitForSeconds(Audio.LanguageAudio.GetSoundByName("gm-3").length);
        }

        // Cases 1 to 3 play a level-specific line (gm-6, gm-5, gm-4) before loading, and case 4
        // loads at once. IsEating is cleared after each switch request, so the next menu visit
        // plays the hp-1 greeting.
        switch (level)
        {
            case 1:
                if (GameSettings.IsSoundsEnabled()) {
                    AudioController.PlaySound("gm-6", StreamGroup.FX);
                    pepamom.Play("idle_talk");

                    yield return new WaitForSeconds(Audio.LanguageAudio.GetSoundByName("gm-6").length);
                }

                SceneLoader.SwitchToScene(Scenes.level1);
                pepamom.SetTrigger("gotoidle");
                EatingController.IsEating = false;
                break;

            case 2:
                if (GameSettings.IsSoundsEnabled()) {
                    pepamom.Play("idle_talk");
                    AudioController.PlaySound("gm-5", StreamGroup.FX);

                    yield return new WaitForSeconds(Audio.LanguageAudio.GetSoundByName("gm-5").length);
                }

                SceneLoader.SwitchToScene(Scenes.level2);
                pepamom.SetTrigger("gotoidle");
                EatingController.IsEating = false;
                break;

            case 3:
                if (GameSettings.IsSoundsEnabled()) {
                    pepamom.Play("idle_talk");
                    AudioController.PlaySound("gm-4", StreamGroup.FX);

                    yield return new WaitForSeconds(Audio.LanguageAudio.GetSoundByName("gm-4").length);
                }

                SceneLoader.SwitchToScene(Scenes.level3);
                pepamom.SetTrigger("gotoidle");
                EatingController.IsEating = false;
                break;

            case 4:
                SceneLoader.SwitchToScene(Scenes.level4);
                pepamom.SetTrigger("gotoidle");
                EatingController.IsEating = false;
                break;
        }
    }

    public List<GameObject> ListGm;

    /// <summary>
    /// True from Start until a click runs Wait; Helpsroutine keeps pulsing hints only while it
    /// holds.
    /// </summary>
    bool IsHelp;

    private void Helps()
    {
        if (IsHelp)
        {
            StartCoroutine(Helpsroutine());
        }
    }
        
    IEnumerator Helpsroutine()
    {
        // The first hint comes 10 s after start, then one more every 10 s.
        yield return new WaitForSeconds(10f);

        while (IsHelp) {
            // Random.Range with int bounds excludes the upper one, so the index runs 0 to 3 and
            // covers all of ListGm. Four yoyo loops of 0.3 s make two grow-and-shrink pulses.
            ListGm[Random.Range(0, 4)].transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetLoops(4, LoopType.Yoyo);
            yield return new WaitForSeconds(10);
        }
    }

    void OnDestroy()
    {
        // Ends WaitSound, Wait and Helpsroutine so none of them touches animators or audio after
        // the menu is gone.
        StopAllCoroutines();
    }

    public Texture btnTexture;

    public GUIStyle customButton;

    public GameObject go_to_main_prefab;

    static GameObject go_to_main;


}
