/*
 * Drags items with the mouse and attaches them to five target spots, then offers a button that
 * leads to the eating scene. While eat is false, Update shows knopka once ukr reaches 3, records
 * an item's start position after pick-up, and drags while the left button is held or drops on
 * release. A drop within 0.7 units of the object named verh goes to distan, which parents the item
 * to the first kusok object close enough. Any other drop returns the item to startpos. nexting1
 * hides a button and switches to the eating scene, right away when sounds are off or after a voice
 * clip otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using OBTAVEL.Audio;
using OBTAVEL;
using Audio = OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using OBTAVEL.SceneManagement;

public class dragtorting : MonoBehaviour
{
    public Ray ray;

    public RaycastHit hit;
    bool draggingItem = false;
    bool pos;
    bool zagl;
    bool eat;
    bool Isactive;
    GameObject draggedObject;
    Vector2 touchOffset;
    int perenos;
    int sort;
    int ukr;
    int kus;
    public GameObject tarelka;
    public GameObject knopka;
    Vector3 startpos;
    public float dista1;
    public float dista2;
    public float dista3;
    public float dista4;
    public float dista5;
    public AudioSource AudioLangSource;
    float dist;
    // Use this for initialization
    void Start()
    {
        stolblin.dest = false;
        // Raised by one on every frame of dragging, not once per item, so the dragged sprite draws
        // above earlier ones. For example, after 50 dragged frames the order is 10049.
        sort = 9999;
        zagl = true;
        eat = false;
        kus = 0;
        // Lets nexting1 run its body only once.
        Isactive = true;
        // Keeps the device screen from dimming or sleeping during this scene.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void nexting1()
    {
        if (Isactive)
        {
            // GameObject.Find sees only active objects, so this lookup relies on the Isactive
            // guard to run just once.
            GameObject.Find("Button (2)").SetActive(false);
            if (GameSettings.IsSoundsEnabled())
            {
                // The coroutine waits for this clip's length before switching scenes.
                AudioLangSource.PlayOneShot(Audio.LanguageAudio.GetSoundByName("hp-64"));
                StartCoroutine(nextScene());
            }
            else
            {

                // FindWithTag returns one object per tag, and those two objects survive the scene
                // load.
                DontDestroyOnLoad(GameObject.FindWithTag("DontDestroy"));
                DontDestroyOnLoad(GameObject.FindWithTag("DontDestroyFull"));
                SceneLoader.SwitchToScene(OBTAVEL.Scenes.Eating, OBTAVEL.SceneManagement.TransitionMethod.TransitionScreen, -1, LoadSceneMode.Single);
                // Set after the switch request, whereas DragIngridientInEkler sets its flag before
                // switching.
                EatingController.torts = true;
            }
            Isactive = false;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (!eat)
        {
            if (ukr == 3)
            {
                // Because the test is for equality, SetActive runs every frame while ukr is
                // exactly 3. The button stays active after ukr passes 3.
                knopka.SetActive(true);
            }
            // startpos is captured once per pick-up, on the frame after it, before the item moves.
            // zagl is re-armed on every pick-up and after a drop on the plate.
            if (pos&&zagl)
            {

                startpos = draggedObject.transform.position;
                pos = false;
                zagl = false;
            }
            Debug.Log(dist);
            if (HasInput)
            {
                DragOrPickUp();
            }
            else
            {
                if (draggingItem)
                    DropItem();
            }
            if (stolblin.dest)
            {
                Destroy(gameObject);
            }
        }
        
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(Audio.LanguageAudio.GetSoundByName("hp-35").length);
        SceneLoader.SwitchToScene(OBTAVEL.Scenes.main, OBTAVEL.SceneManagement.TransitionMethod.TransitionScreen, -1, LoadSceneMode.Single);
    } 

    Vector2 CurrentTouchPosition
    {
        get
        {
            Vector2 inputPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            return inputPos;
        }
    }

    void DragOrPickUp()
    {
        var inputPosition = CurrentTouchPosition;

        if (draggingItem)
        {
            draggedObject.transform.position = inputPosition + touchOffset;
            // The order rises each frame so the item being dragged draws above items dragged
            // earlier.
            draggedObject.GetComponent<SpriteRenderer>().sortingOrder = sort;
            sort++;
            pos = true;
        }
            
        else
        {
            zagl = true;
            RaycastHit2D[] touches = Physics2D.RaycastAll(inputPosition, inputPosition, 0.5f);

            if (touches.Length > 0)
            {
                RaycastHit2D hit = touches[0];
                if (hit.transform != null)
                {
                    draggingItem = true;
                    draggedObject = hit.transform.gameObject;
                    // Keeps the grab point, so the item follows the pointer without jumping to its
                    // centre.
                    touchOffset = (Vector2)hit.transform.position - inputPosition;
                    pos = true;
                }
            }
        }


        
    }

    bool HasInput
    {
        get
        {
            return Input.GetMouseButton(0);
        }
    }

    void DropItem()
    {
        // Each drop replaces tarelka with the object named verh, whatever was assigned in the
        // inspector.
        tarelka = GameObject.Find("verh");
        // The distance is measured from the pointer, not the item. The Vector2 pointer becomes a
        // Vector3 with z 0, so verh's z also counts.
        dist = Vector3.Distance(CurrentTouchPosition, tarelka.transform.position);
        if (dist <= 0.7)
        {
            // distan runs while the item still has its collider and its current position.
            distan();
            Destroy(draggedObject.GetComponent<BoxCollider2D>());
            // Removes a DragAndDropIngridient if the item carries one. Removing the box collider
            // above is what stops the raycast from picking the item up again.
            Destroy(draggedObject.GetComponent<DragAndDropIngridient>());
            zagl = true;
        }
        else
        {
            // startpos was captured on the frame after pick-up, before the item moved.
            draggedObject.transform.position = startpos;
        }
        // Counts every drop, near verh or not. The third one sets Drawline.ar.
        perenos++;
        if (perenos == 3)
        {
            Drawline.ar = true;
        }
        draggingItem = false;
    }

    public void distan()
    {
        // ukr counts every drop near verh, whether or not a kusok spot matches below, so knopka
        // can appear before three items are attached.
        ukr++;
        // All five distances are measured first and then tested in order with thresholds 0.45,
        // 0.5, 0.5, 0.3 and 0.37, so the first match wins. For example, an item 0.4 from kusok1
        // and 0.1 from kusok2 goes to kusok1. An item close to none stays unparented where it was
        // dropped.
        dista1 = Vector3.Distance(draggedObject.transform.position, GameObject.Find("kusok1").transform.position);
        dista2 = Vector3.Distance(draggedObject.transform.position, GameObject.Find("kusok2").transform.position);
        dista3 = Vector3.Distance(draggedObject.transform.position, GameObject.Find("kusok3").transform.position);
        dista4 = Vector3.Distance(draggedObject.transform.position, GameObject.Find("kusok4").transform.position);
        dista5 = Vector3.Distance(draggedObject.transform.position, GameObject.Find("kusok5").transform.position);
        if (dista1 < 0.45f)
        {
            
            draggedObject.transform.parent = GameObject.Find("kusok1").transform;
            AudioController.PlaySound("decor", StreamGroup.FX, 1, false);
        }
        else if(dista2 < 0.5f)
        {
            
            draggedObject.transform.parent = GameObject.Find("kusok2").transform;
            AudioController.PlaySound("decor", StreamGroup.FX, 1, false);
        }
        else if(dista3 < 0.5f)
        {
   
            draggedObject.transform.parent = GameObject.Find("kusok3").transform;
            AudioController.PlaySound("decor", StreamGroup.FX, 1, false);
        }
        else if(dista4 < 0.3f)
        {
     
            draggedObject.transform.parent = GameObject.Find("kusok4").transform;
            AudioController.PlaySound("decor", StreamGroup.FX, 1, false);
        }
        else if (dista5 < 0.37f)
        {
     
            draggedObject.transform.parent = GameObject.Find("kusok5").transform;
            AudioController.PlaySound("decor", StreamGroup.FX, 1, false);
        }
    }

    IEnumerator nextScene()
    {
        // Waits for the voice clip's length so it finishes before the scene changes.
        yield return new WaitForSeconds(Audio.LanguageAudio.GetSoundByName("hp-64").length);
        DontDestroyOnLoad(GameObject.FindWithTag("DontDestroy"));
        DontDestroyOnLoad(GameObject.FindWithTag("DontDestroyFull"));
        // Unlike the sounds-off branch in nexting1, this call passes no LoadSceneMode argument.
        SceneLoader.SwitchToScene(OBTAVEL.Scenes.Eating, OBTAVEL.SceneManagement.TransitionMethod.TransitionScreen, -1);
        EatingController.torts = true;
    }
}
