/*
 * Lets the player pick a topping by clicking a named object, then paint it onto the "блин2" object
 * by dragging. A click in Update matches the hit collider's name, stores a topping key and colour,
 * plays a sound and starts WaitSound. WaitSound enables painting and, when sounds are on, plays a
 * voice clip chosen by that key. The stopsound flag blocks a new pick until WaitSound ends. While
 * the static stolblin.activesirop flag and isActivsSirop are both true, addsirop extends or starts
 * a LineParticle stroke in the chosen colour.
 */
using System.Collections;
using System.Collections.Generic;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

public class GetSirop : MonoBehaviour
{
    public Ray ray;

    public RaycastHit hit;

    private bool sh;

    /// <summary>
    /// Set on a successful pick and cleared at the end of WaitSound; while true, clicks cannot
    /// select another topping.
    /// </summary>
    private bool stopsound;

    /// <summary>
    /// Becomes true once a topping is picked and is never set back to false after Start, so
    /// painting stays available from then on.
    /// </summary>
    private bool isActivsSirop;

    /// <summary>
    /// Key that WaitSound's switch uses to choose the voice clip: smoloko, klen, med, vanil, malina
    /// or shoco.
    /// </summary>
    private string sirop;

    //позиция мышки
    public Vector3 mouspositin;

    //гам объекты
    public GameObject ShocoSirop;

    public GameObject SgMilk;

    public GameObject KlenSirop;

    public GameObject MedSirop;

    public GameObject VanilSirop;

    public GameObject MalinaSirop;

    public GameObject blin;

    public GameObject gmsir;

    public GameObject ngm;

    public GameObject InstGameObject;

    /// <summary>
    /// True while the current press is still extending the same stroke; cleared on mouse-up so the
    /// next press creates a new LineParticle.
    /// </summary>
    private bool IsSirop = true;

    public float distance;

    Bounds bounds1;

    Bounds bounds2;

    Bounds bounds3;

    Bounds bounds4;

    public AudioSource AudioLangSource;

    private List<GameObject> SiropList;

    /// <summary>
    /// Colour of the picked topping, applied to the stroke gradient in addsirop.
    /// </summary>
    private Color32 siropColor;

    /// <summary>
    /// Stroke that drag points are appended to; null until the first stroke is created.
    /// </summary>
    private GameObject newListParticle;

    private void Start()
    {
        this.SiropList = new List<GameObject>();
        this.stopsound = false;
        this.isActivsSirop = false;
    }

    private void Update()
    {
        // Only a fresh press counts, and only when no pick is in progress.
        if (Input.GetMouseButtonDown(0) && !this.stopsound)
        {
            this.ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(this.ray, out this.hit))
            {
                // The six names are distinct, so at most one branch runs per click.
                if (this.hit.collider.gameObject.name == "сгущеное молоко")
                {
                    this.stopsound = true;
                    this.sirop = "smoloko";
                    AudioController.PlaySound("topping");
                    this.siropColor = new Color32(byte.MaxValue, 239, 213, byte.MaxValue);
                    StartCoroutine(WaitSound());
                }

                if (this.hit.collider.gameObject.name == "кленовый сироп")
                {
                    this.stopsound = true;
                    this.sirop = "klen";
                    AudioController.PlaySound("topping");
                    this.siropColor = new Color32(byte.MaxValue, 140, 0, byte.MaxValue);
                    StartCoroutine(WaitSound());
                }

                if (this.hit.collider.gameObject.name == "мед")
                {
                    this.stopsound = true;
                    StartCoroutine(WaitSound());
                    AudioController.PlaySound("topping");
                    this.siropColor = new Color32(byte.MaxValue, 215, 0, byte.MaxValue);
                    this.sirop = "med";
                }


                if (this.hit.collider.gameObject.name == "ваниль")
                {
                    this.stopsound = true;
                    AudioLangSource.Stop();
                    StartCoroutine(WaitSound());
                    this.siropColor = new Color32(byte.MaxValue, 248, 220, byte.MaxValue);
                    this.sirop = "vanil";
                    AudioController.PlaySound("topping");
                    this.isActivsSirop = true;
                }

                if (this.hit.collider.gameObject.name == "ягодный сироп")
                {
                    this.stopsound = true;
                    this.siropColor = new Color32(byte.MaxValue, 0, byte.MaxValue, byte.MaxValue);
                    this.sirop = "malina";
                    AudioController.PlaySound("topping");
                    StartCoroutine(WaitSound());
                }

                if (this.hit.collider.gameObject.name == "шоколадный сироп")
                {
                    this.stopsound = true;
                    this.siropColor = new Color32(210, 105, 30, byte.MaxValue);
                    AudioController.PlaySound("topping");
                    this.sirop = "shoco";
                    StartCoroutine(WaitSound());
                }
            }
        }

        this.distance = Vector3.Distance(Camera.main.ScreenToWorldPoint(Input.mousePosition), this.blin.transform.position);
        // Painting needs both the external flag and a prior topping pick.
        if (stolblin.activesirop == true)
        {
            if (this.isActivsSirop)
                addsirop();
        }

        this.ray = Camera.main.ScreenPointToRay(Input.mousePosition);
    }

    /// <summary>
    /// Runs synchronously up to its first yield, so isActivsSirop is set in the same frame as the
    /// click. With sounds disabled there is no yield, so stopsound is reset before StartCoroutine
    /// returns and the next click can pick again at once.
    /// </summary>
    private IEnumerator WaitSound()
    {
        isActivsSirop = true;
        if (GameSettings.IsSoundsEnabled())
        {
            AudioLangSource.Stop();
            AudioLangSource.PlayOneShot(LanguageAudio.GetSoundByName("hp-26", true));
            // Waits the full length of the "hp-26" clip so the topping clip plays after it rather
            // than over it.
            yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-26", true).length);
            // sirop is read after the wait, so it holds the key set in Update even in the "мед"
            // branch, where StartCoroutine is called before the key is assigned; stopsound keeps
            // the key from changing meanwhile.
            switch (this.sirop)
            {
                case "smoloko":
                    AudioLangSource.PlayOneShot(LanguageAudio.GetSoundByName("hp-31", true));
                    break;
                case "klen":
                    AudioLangSource.PlayOneShot(LanguageAudio.GetSoundByName("hp-29", true));
                    break;
                case "med":
                    AudioLangSource.PlayOneShot(LanguageAudio.GetSoundByName("hp-30", true));
                    break;
                case "vanil":
                    AudioLangSource.PlayOneShot(LanguageAudio.GetSoundByName("hp-28", true));
                    break;
                case "malina":
                    AudioLangSource.PlayOneShot(LanguageAudio.GetSoundByName("hp-32", true));
                    break;
                case "shoco":
                    AudioLangSource.PlayOneShot(LanguageAudio.GetSoundByName("hp-27", true));
                    break;
            }
        }

        stopsound = false;
    }


    private void addsirop()
    {
        // Button held rather than just pressed, so every frame of a drag can add a point.
        if (Input.GetMouseButton(0))
        {
            mouspositin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            this.ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Only hits on the pancake collider add points; dragging off it adds nothing but keeps
            // the stroke open until mouse-up.
            if (Physics.Raycast(this.ray, out this.hit) && this.hit.collider.gameObject.name == "блин2")
            {
                mouspositin = Input.mousePosition;
                if (this.IsSirop && this.newListParticle != null)
                {
                    // z is forced to 0 so all points lie in one plane, and the updated list is
                    // handed to m_Points each frame.
                    this.newListParticle.GetComponent<LineParticle>().pointVector3.Add(new Vector3(this.hit.point.x, this.hit.point.y,
                        0));
                    this.newListParticle.GetComponent<LineParticle>().m_Points = this.newListParticle.GetComponent<LineParticle>().pointVector3;
                }
                else
                {
                    // A new stroke is made for each new press or the very first drag, parented to
                    // "блин2" so it moves with it; IsSirop then lets later frames of the same
                    // press append here.
                    this.newListParticle = Instantiate(this.InstGameObject);
                    this.newListParticle.transform.parent = GameObject.Find("блин2").transform;
                    this.newListParticle.GetComponent<LineParticle>().pointVector3.Add(new Vector3(this.hit.point.x, this.hit.point.y,
                        0));
                    this.newListParticle.GetComponent<LineParticle>().m_Points = this.newListParticle.GetComponent<LineParticle>().pointVector3;
                    this.IsSirop = true;
                }

                // Both keys share one colour at full alpha, giving a solid line; picking "мед"
                // yields (255,215,0) from start to end. It is reapplied every frame the stroke
                // grows.
                GradientColorKey[] colorKey = new GradientColorKey[2];
                GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];

                colorKey[0].color = this.siropColor;
                colorKey[0].time = 0.0f;

                colorKey[1].color = this.siropColor;
                colorKey[1].time = 1.0f;

                alphaKey[0].alpha = 1.0f;
                alphaKey[0].time = 0.0f;

                alphaKey[1].alpha = 1.0f;
                alphaKey[1].time = 1.0f;


                this.newListParticle.GetComponent<LineParticle>().m_ColorLine.SetKeys(colorKey, alphaKey);
            }
        }

        // Releasing ends the stroke: a press dragged over three frames gives one LineParticle with
        // three points, and the next press starts a second one.
        if (Input.GetMouseButtonUp(0))
            this.IsSirop = false;
    }
}
