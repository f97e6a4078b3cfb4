/*
 * Runs a ketchup-drawing scene: while the pointer is held over the target, the bottle object
 * follows the cursor and a ketchup drop is spawned at each raycast hit. The scene moves to Eating
 * once two seconds of drawing have built up, or when NextScene is called. Update does the
 * raycasting and ketchup() does the drawing. Both exit paths share the actketch guard, so the
 * closing voice line and the wait coroutine start once. Drops are reparented under the object
 * named яйцо 1, which wait() keeps alive across the scene load.
 */
using OBTAVEL;
using OBTAVEL.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class stolegs : MonoBehaviour
{
    public GameObject ket, objket, btn;
    public Vector3 mouspositin;

    public Ray ray;
    public RaycastHit hit;
    public int sort;
    public int kus;
    /// <summary>
    /// Seconds of active drawing, summed across presses and not reset here; reaching 2 ends the
    /// drawing.
    /// </summary>
    private float timer;
    private bool active, activeris, actketch;
    /// <summary>
    /// Bottle's starting position, restored on release and when drawing ends.
    /// </summary>
    private Vector3 startpos;
    public Animator ketc, stol;
    public float dista1, dista2, dista3, dista4;
    public AudioSource AudioLangSource;


    private void Awake()
    {
        
    }
    
    void Start()
    {
        btn.SetActive(false);
        actketch = true;
        stol.Play("stol");
        kus = 0;
        ketc.Play("idle");
        active = true;
        startpos = ket.transform.position;
        AudioController.PlaySound("hp-70", StreamGroup.FX);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }


    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                // Touching the collider named л starts drawing: the bottle's BoxCollider is
                // destroyed and activeris is set. Destroy takes effect at the end of the frame, so
                // the check below still finds the collider and drawing begins on the next frame.
                if (hit.collider.name == "л")
                {
                    Destroy(ketc.GetComponent<BoxCollider>());
                    ketc.Play("ketchup");
                    activeris = true;
                }
                // Hits on colliders tagged gran are skipped, so no drop is placed there.
                if (ketc.GetComponent<BoxCollider>() == null && hit.collider.tag != "gran" && activeris)
                {
                    ketchup();
                }
            }
        }
        // Checked every frame; once timer reaches 2 the bottle is parked and drawing stops, and
        // actketch limits the sound and coroutine to one start.
        if (timer >= 2)
        {
            active = false;
            ket.transform.position = startpos;
            ket.transform.rotation = new Quaternion(0f, 0f, 0f, 0);
            if (actketch)
            {
                AudioController.PlaySound("hp-71", StreamGroup.FX);
                actketch = false;
                StartCoroutine(wait());
            }
        }

        // Releasing always returns the bottle, so it only follows the cursor while held.
        if (Input.GetMouseButtonUp(0))
        {
            ket.transform.position = startpos;
            ket.transform.rotation = new Quaternion(0f, 0f, 0f, 0);
        }

    }

    /// <summary>
    /// Same ending as the timer path but triggered on demand; btn, shown once drawing starts, is
    /// the visible control.
    /// </summary>
    public void NextScene()
    {
        active = false;
        ket.transform.position = startpos;
        ket.transform.rotation = new Quaternion(0f, 0f, 0f, 0);
        if (actketch)
        {
            AudioController.PlaySound("hp-71", StreamGroup.FX);
            actketch = false;
            StartCoroutine(wait());
        }
    }

    /// <summary>
    /// Waits the hp-71 clip length plus one second, then sets EatingController.egs, keeps the egg
    /// object and its drop children across the load, and switches to Eating.
    /// </summary>
    IEnumerator wait()
    {
        yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-71", true).length + 1f);
        EatingController.egs = true;
        DontDestroyOnLoad(GameObject.Find("яйцо 1"));
        SceneLoader.SwitchToScene(Scenes.Eating);
    }
    /// <summary>
    /// Called from Update only while the button is held, so the ketchup sound plays only on a frame
    /// where a new press begins after drawing is already enabled.
    /// </summary>
    void ketchup()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (active == true)
            {
                AudioController.PlaySound("ketchup", StreamGroup.FX);
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (active == true)
            {
                btn.SetActive(true);
                ket.transform.rotation = new Quaternion(0f, 0f, 180f, 0);
                timer += Time.deltaTime;
                // The bottle follows the cursor in world space with z flattened to 0.
                mouspositin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                ket.transform.position = new Vector3(mouspositin.x, mouspositin.y, 0f);
                mouspositin = Input.mousePosition;
                Ray m = Camera.main.ScreenPointToRay(Input.mousePosition);
                Vector3 ddssd = hit.point;
                // The drop is placed at the hit found by Update's raycast, flattened to z 0, using
                // this object's rotation.
                Vector3 pos = new Vector3(hit.point.x, hit.point.y, 0f);
                Instantiate(objket, pos, transform.rotation);
                sort++;
                // Every tagged drop, earlier ones included, is rescaled and parented to the egg,
                // so they travel with it when wait() keeps it across the load.
                foreach (var so in GameObject.FindGameObjectsWithTag("ketch"))
                {
                    so.transform.localScale = new Vector3(0.05271447f, 0.05271447f, 0.05271447f);
                    so.transform.parent = GameObject.Find("яйцо 1").transform;
                }
            }
        }
    }

}
