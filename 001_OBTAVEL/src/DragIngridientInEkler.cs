/*
 * Drags ingredients with the mouse and attaches them to any of the objects in ListEkler, then
 * offers a button that leads to the eating scene. Start clears the static stolblin.dest flag,
 * releases the voice stream and plays a sound. Update drags while the left button is held and
 * drops on release. A drop parents the item to each target within 0.3 world units and removes its
 * box collider. After three releases, Button is shown, and nextscene keeps one object across the
 * load, sets EatingController.ekler and switches scenes.
 */
using System.Collections.Generic;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DragIngridientInEkler : MonoBehaviour {

    bool draggingItem = false;
    GameObject draggedObject;
    GameObject ObjectAttack;
    Vector2 touchOffset;
    Vector2 startpos;
    Vector2 startscale;
    int perenos = 0;
    int count = 0;
    public GameObject Button;
    Bounds bounds1;
    Bounds bounds2;
    Bounds bounds3;
    Bounds bounds4;
    float dropDistance;
    public List<GameObject> ListEkler;
    float dist;
    // Use this for initialization
    void Start () {
        stolblin.dest = false;
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-63", StreamGroup.FX, 1, false);
    }

    // Update is called once per frame
    void Update ()
    {
        // Moving perenos to 4 shows the button on one frame only. Further releases push the count
        // past 3, so this branch is not entered again.
        if (perenos == 3)
        {
            Button.SetActive(true);
            perenos = 4;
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
            draggedObject.transform.position = inputPosition + touchOffset;
        else
        {
            RaycastHit2D[] touches = Physics2D.RaycastAll(inputPosition, inputPosition, 0.5f);

            if (touches.Length > 0)
            {
                RaycastHit2D hit = touches[0];
                if (hit.transform != null)
                {
                    // Objects carrying a PolygonCollider2D are ignored. Only touches[0] is
                    // checked, so a press whose first hit is such an object picks up nothing.
                    if (!hit.transform.gameObject.GetComponent<PolygonCollider2D>())
                    {
                        draggingItem = true;
                        draggedObject = hit.transform.gameObject;
                        startpos = draggedObject.transform.position;
                        Debug.Log(hit.transform.lossyScale);
                        touchOffset = (Vector2)hit.transform.position - inputPosition;
                    }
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
        // Reset before each drop so misses from an earlier release don't count.
        count = 0;
        // Every target is checked. An item within 0.3 of several targets is reparented to each in
        // turn, plays the sound each time, and ends under the last such target in the list.
        foreach(GameObject ekler in ListEkler)
        {
            dropDistance = Vector3.Distance(draggedObject.transform.position, ekler.transform.position);
            if (dropDistance < 0.3)
            {
                Destroy(draggedObject.GetComponent<BoxCollider2D>());
                draggedObject.transform.parent = ekler.transform;
                AudioController.PlaySound("decor", StreamGroup.FX, 1, false);
            }
            else
            {
                // The snap-back happens only when the ninth miss is counted. With nine far targets
                // the item returns to startpos; with fewer than nine targets, a miss leaves it
                // where it was released.
                count++;
                if (count >= 9)
                {
                    draggedObject.transform.position = startpos;
                    count = 0;
                }
            }


        }
        Debug.Log(dropDistance);

    // Counts every release, hit or miss, so the button appears after the third release.
    perenos++;
    draggingItem = false;
    }

    public void nextscene()
    {
        // The object found by this name is kept through the single-mode load that follows.
        DontDestroyOnLoad(GameObject.Find("Блюдо"));
        // The static flag is set before the switch request.
        EatingController.ekler = true;
        SceneLoader.SwitchToScene(Scenes.Eating, OBTAVEL.SceneManagement.TransitionMethod.TransitionScreen, -1, LoadSceneMode.Single);
    }

}
