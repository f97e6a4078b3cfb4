/*
 * Sets up and plays an eating scene whose food is chosen by static flags set elsewhere. When jam
 * is false, Awake takes the object tagged DontDestroy, places a clone of it on tortInTarelka,
 * hides the original and moves it under tort. It then scales, places and re-sorts the clone and
 * the object tagged DontDestroyFull for the first flag found true. Start tweens the peppa
 * character into place, and on completion shows DontDest and plays an eating animation. The wait
 * coroutine returns to the main scene, clears every food flag and destroys the carried objects so
 * the next visit starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Profiling;
using UnityEngine.Rendering;
using OBTAVEL;
using OBTAVEL.Audio;
using DG.Tweening;
using UnityEngine.UI;
using OBTAVEL.ADS;

public class EatingController : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it refers to the controller of the most recently loaded eating scene.
    /// </summary>
    public static EatingController Instance { get; set; }
    public GameObject tort;
    public GameObject DontDest;
    public GameObject Instans;
    public GameObject tortInTarelka;
    public GameObject FullDontDest;
    /// <summary>
    /// These flags stay set across scene loads until wait clears them; Awake tests them in the
    /// order torts, keks, ekler, biscuit, iceCream, blin, egs, so only the first true one is
    /// applied.
    /// </summary>
    public static bool torts;
    public static bool keks;
    public static bool blin;
    public static bool egs;
    public static bool IsEating;
    public static bool ekler;
    public static bool biscuit;
    public static bool iceCream;
    public static bool jam;
    public Animator peppa;
    /// <summary>
    /// Scratch array reused by each sorting-order loop.
    /// </summary>
    private SpriteRenderer[] sp;

    private void Awake() {
        // Puts the character at its starting local position before Start tweens it to the table.
        peppa.Play("walk");
        peppa.gameObject.transform.localPosition = new Vector3(0, -89f, 0);
        Instance = this;
        // The jam case uses no carried object, so no clone is made and Instans stays null.
        if (!jam) {

            // An object tagged DontDestroy must exist here, or the next line throws on a null
            // DontDest.
            DontDest = GameObject.FindWithTag("DontDestroy");
            DontDest.name = "DontDest";
            Instans = Instantiate(DontDest, new Vector3(-0.2f, 0.25f), new Quaternion());
            // The clone is parented before its local position is zeroed, so (0,0,0) means the
            // origin of tortInTarelka and not world space.
            Instans.transform.parent = tortInTarelka.transform;
            // The original stays hidden until the tween in Start completes and calls
            // SetActive(true) on it.
            DontDest.SetActive(false);
            Instans.transform.localPosition = new Vector3(0, 0, 0);
            Debug.Log(ekler);
        }
        if (torts == true) {
            Instans.transform.localScale = new Vector3(1f, 1f, 1f);
            Instans.GetComponent<SpriteRenderer>().sortingOrder = 48;
            // In the torts case the clone draws at 48 and the hidden original at 53, so when the
            // original reappears it is drawn over the clone.
            DontDest.GetComponent<SpriteRenderer>().sortingOrder = 53;
            FullDontDest = GameObject.FindWithTag("DontDestroyFull");
            Destroy(GameObject.Find("2"));
            FullDontDest.transform.localScale = new Vector3(0.2f, 0.2f);
            FullDontDest.transform.position = new Vector3(-0.65f, -0.437f);
            sp = FullDontDest.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sp) {
                // Adding 50 lifts every child together and keeps their layering, so children at 3
                // and 5 become 53 and 55.
                s.sortingOrder = s.sortingOrder + 50;
            }

        }
        else if (keks == true) {
            Instans.transform.localScale = new Vector3(0.3492831f, 0.3492831f, 0.3492831f);
            Instans.transform.localPosition = new Vector3(-0.17f, 0.06f);
            GameObject.Find("plate_in").SetActive(false);
            FullDontDest = GameObject.FindWithTag("DontDestroyFull");
            // Destroy is deferred to the end of the frame, so the named object is still present
            // for the rest of Awake.
            Destroy(GameObject.Find("к 1 (1)"));
            FullDontDest.transform.localScale = new Vector3(0.2904704f, 0.2904704f);
            FullDontDest.transform.position = new Vector3(-0.113f, -0.567f);
            sp = FullDontDest.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sp) {
                s.sortingOrder = s.sortingOrder + 50;
            }
        }
        else if (ekler == true) {
            Instans.transform.localScale = new Vector3(0.5f, 0.5f, 0.4549635f);

            Instans.transform.localPosition = new Vector3(-1.302f, -0.264f);
            // Rotate adds to the current rotation, so this turn is relative to the clone's copied
            // orientation.
            Instans.transform.Rotate(new Vector3(0, 0, 22.12f));
            GameObject.Find("plate_in").SetActive(false);
            FullDontDest = GameObject.FindWithTag("DontDestroyFull");
            FullDontDest.transform.localScale = new Vector3(0.05f, 0.05f, 0.4549635f);
            FullDontDest.transform.position = new Vector3(-0.438f, -0.586f);

            // In this case both the clone and the DontDestroyFull object are lifted by 50, so each
            // keeps its own internal layering.
            sp = Instans.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sp) {
                s.sortingOrder = s.sortingOrder + 50;
            }

            sp = FullDontDest.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sp) {
                s.sortingOrder = s.sortingOrder + 50;
            }
        }
        else if (biscuit == true) {
            Instans.transform.localScale = new Vector3(0.5922087f, 0.5764852f, 0.4549635f);

            Instans.transform.localPosition = new Vector3(-1.302f, -0.264f);
            Instans.transform.Rotate(new Vector3(0, 0, 22.12f));
            GameObject.Find("plate_in").SetActive(false);
            FullDontDest = GameObject.FindWithTag("DontDestroyFull");
            FullDontDest.transform.localScale = new Vector3(0.05f, 0.05f, 0.4549635f);
            FullDontDest.transform.position = new Vector3(-0.438f, -0.586f);

            sp = Instans.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sp) {
                s.sortingOrder = s.sortingOrder + 50;
            }

            sp = FullDontDest.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sp) {
                s.sortingOrder = s.sortingOrder + 50;
            }
        }
        else if (iceCream == true) {
            Instans.transform.localScale = new Vector3(1.678662f, 1.703782f, 0.4549635f);

            Instans.transform.localPosition = new Vector3(-1.23f, -0.02f);
            Instans.transform.Rotate(new Vector3(0, 0, 267.1895f));
            FullDontDest = GameObject.FindWithTag("DontDestroyFull");
            FullDontDest.transform.localScale = new Vector3(0.08693672f, 0.0869367f, 0.4549635f);
            FullDontDest.transform.position = new Vector3(-1.162f, -1.037f);
            // Rotates the DontDestroyFull object about z in addition to setting its world position
            // above.
            FullDontDest.transform.Rotate(0, 0, 26.57f);



            sp = Instans.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sp) {
                s.sortingOrder = s.sortingOrder + 50;
            }

            sp = FullDontDest.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sp) {
                s.sortingOrder = s.sortingOrder + 50;
            }
        }

        else if (blin == true) {
            Instans.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        else if (egs == true) {
            Instans.transform.localScale = new Vector3(3f, 3f, 3f);
            Instans.transform.Rotate(new Vector3(0, 0, 70f));
            sp = Instans.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sp) {
                // Unlike the +50 loops, this sets one flat value, so every child sprite of the
                // clone shares order 49.
                s.sortingOrder = 49;
            }
        }

        if (jam) {
            // For jam only plate_in is hidden; Instans and DontDest are left untouched.
            GameObject.Find("plate_in").SetActive(false);
        }
        if (jam == false) {
            // Reparenting keeps the world position, but the later localPosition of (0,0,0) then
            // snaps DontDest to the origin of tort.
            DontDest.transform.parent = tort.transform;
        }
    }
    private void Start() {
        if (blin) {
            // These three named children of the clone are set to 46 so they draw below sprites at
            // higher orders.
            Instans.transform.Find("блин21").GetComponent<SpriteRenderer>().sortingOrder = 46;
            Instans.transform.Find("блин22").GetComponent<SpriteRenderer>().sortingOrder = 46;
            Instans.transform.Find("блин1").GetComponent<SpriteRenderer>().sortingOrder = 46;
        }
        else if (egs) {
            // Every renderer of the hidden original goes to 100, drawing it above the clone, which
            // was set to 49 in Awake.
            sp = DontDest.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer s in sp) {
                s.sortingOrder = 100;
            }
        }



        // The walk takes 3 seconds; everything inside OnComplete runs only after it finishes,
        // while the code after this call runs at once.
        peppa.gameObject.transform.DOLocalMove(new Vector3(241.2f, -68.1f), 3f).OnComplete(() => {
            // A zero-duration tween snaps the character straight to its sitting position.
            peppa.gameObject.transform.DOLocalMove(new Vector3(241.9f, -40.5f), 0f);
            if (torts == true) {
                DontDest.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else if (keks == true) {
                DontDest.transform.localScale = new Vector3(0.3492831f, 0.3492831f, 0.3492831f);
                FullDontDest = GameObject.FindWithTag("DontDestroyFull");
                Destroy(GameObject.Find("к 1 (1)"));
                Debug.Log(FullDontDest);
                sp = FullDontDest.GetComponentsInChildren<SpriteRenderer>();
            }
            else if (blin == true) {
                DontDest.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else if (egs == true) {
                DontDest.transform.localScale = new Vector3(3f, 3f, 3f);
                DontDest.transform.localScale = new Vector3(3f, 3f, 3f);
                DontDest.GetComponent<SpriteRenderer>().sortingOrder = 46;
            }
            else if (ekler == true) {
                DontDest.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
            else if (biscuit == true) {
                DontDest.transform.localScale = new Vector3(0.5476965f, 0.5631136f, 0.6f);
            }

            else if (iceCream == true) {
                DontDest.transform.localScale = new Vector3(1.678662f, 1.703782f, 0.4549635f);
                // Rotate is relative, so together with the same call in the iceCream branch below
                // DontDest turns 400 degrees about z in total, which looks the same as 40.
                DontDest.transform.Rotate(new Vector3(0, 0, 200f));
                // This world position is replaced below by a local position of the same value,
                // which is measured from tort.
                DontDest.transform.position = new Vector3(-0.83f, 1.15f);
            }


            if (jam == true) {
                // In the jam case this object is hidden only when the walk ends; in the other
                // cases Start hides it at once.
                GameObject.Find("банка (1)").SetActive(false);
                peppa.Play("eatingJam");
            }
            else if (iceCream) {
                DontDest.transform.localScale = new Vector3(1.678662f, 1.703782f, 0.4549635f);
                DontDest.transform.Rotate(new Vector3(0, 0, 200f));
                DontDest.transform.localPosition = new Vector3(-0.83f, 1.15f);
                DontDest.SetActive(true);
                peppa.Play("eating_cake");
            }
            else {
                DontDest.transform.localRotation = new Quaternion(0, 0, 0, 0);
                // A zero local position places DontDest at the origin of tort, its parent since
                // Awake.
                DontDest.transform.localPosition = new Vector3(0, 0, 0);
                // The original hidden in Awake becomes visible as the eating animation starts.
                DontDest.SetActive(true);
                peppa.Play("eating_cake");
            }
            return;



        });

        if (jam == false) {
            // Outside the jam case this object is hidden as soon as the walk begins.
            GameObject.Find("банка (1)").SetActive(false);

        }
    }
    private void Update() {


    }
    public void DestroyCake() {
        if (jam == false) {
            // Removes only the plate clone; when jam is true, Instans was never created.
            Destroy(Instans);
        }
    }

    public IEnumerator wait() {
        // Suspends the coroutine before any scene switch or cleanup runs.
        yield return new WaitForSeconds(0f);
        if (jam == true) {
            AudioController.PlaySound("hp-163", StreamGroup.FX, 1f, false);

            // Delays the switch to the main scene by the clip's length, so the sound can finish
            // first.
            DOVirtual.DelayedCall(OBTAVEL.Audio.LanguageAudio.GetSoundByName("hp-163").length, () => {
                SceneLoader.SwitchToScene(Scenes.main);
            });
        }
        else {
            SceneLoader.SwitchToScene(Scenes.main);
        }

        // Requested in the same frame as the switch call, or right after the delayed call is
        // scheduled in the jam case.
        SochoSdk.Instance.ShowInterstitial();
        // Clearing the flags means the next eating scene starts with no food chosen until they are
        // set again.
        keks = false;
        torts = false;
        blin = false;
        egs = false;
        biscuit = false;
        ekler = false;
        iceCream = false;
        // These objects exist only when jam was false, because Awake skips creating them for jam.
        if (jam == false) {
            Destroy(DontDest);
            Destroy(FullDontDest);
            Destroy(Instans);
        }
        // Jam is cleared last because the check above still reads it.
        jam = false;
        IsEating = true;
        

    }

    /// <summary>
    /// Repeats the steps from the completion callback in Start, but without the 3-second walk.
    /// </summary>
    void SitAndEat() {

        peppa.gameObject.transform.DOLocalMove(new Vector3(241.9f, -40.5f), 0f);
        if (torts == true) {
            DontDest.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (keks == true) {
            DontDest.transform.localScale = new Vector3(0.3492831f, 0.3492831f, 0.3492831f);
            FullDontDest = GameObject.FindWithTag("DontDestroyFull");
            Destroy(GameObject.Find("к 1 (1)"));
            Debug.Log(FullDontDest);
            sp = FullDontDest.GetComponentsInChildren<SpriteRenderer>();
        }
        else if (blin == true) {
            DontDest.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (egs == true) {
            DontDest.transform.localScale = new Vector3(3f, 3f, 3f);
            DontDest.transform.localScale = new Vector3(3f, 3f, 3f);
            DontDest.GetComponent<SpriteRenderer>().sortingOrder = 46;
        }
        else if (ekler == true) {
            DontDest.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
        else if (biscuit == true) {
            DontDest.transform.localScale = new Vector3(0.5476965f, 0.5631136f, 0.6f);
        }

        else if (iceCream == true) {
            // Same iceCream placement as the callback; the rotation below adds another 200
            // degrees.
            DontDest.transform.localScale = new Vector3(1.678662f, 1.703782f, 0.4549635f);
            DontDest.transform.Rotate(new Vector3(0, 0, 200f));
            DontDest.transform.position = new Vector3(-0.83f, 1.15f);
        }


        if (jam == true) {
            GameObject.Find("банка (1)").SetActive(false);
            peppa.Play("eatingJam");
        }
        else if (iceCream) {
            DontDest.transform.localScale = new Vector3(1.678662f, 1.703782f, 0.4549635f);
            DontDest.transform.Rotate(new Vector3(0, 0, 200f));
            DontDest.transform.localPosition = new Vector3(-0.83f, 1.15f);
            DontDest.SetActive(true);
            peppa.Play("eating_cake");
        }
        else {
            DontDest.transform.localRotation = new Quaternion(0, 0, 0, 0);
            DontDest.transform.localPosition = new Vector3(0, 0, 0);
            DontDest.SetActive(true);
            peppa.Play("eating_cake");
        }
    }

}
