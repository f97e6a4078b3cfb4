/*
 * Runs a pancake-moving round. One pancake instance at a time is dragged with the mouse off the
 * object named "сковорода", and each release counts one off the total taken from countblin.count.
 * The static flags dropblin.active and StolBlinCollider.active are set true in Start and checked
 * every frame. While both hold, dragging works; once either is false, the lose panel and the next
 * button appear. btn then reloads this scene after a loss, or loads stolblin once the count
 * reaches zero.
 */
using System.Collections;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Assets.All_Scripts;
using OBTAVEL;

public class blinsl : MonoBehaviour {

	public Animator scovoroda;

	public GameObject blin;

	public GameObject prefabblin;

	public GameObject btnnext;

    public GameObject PanelLoseGameObject;


    Vector3 mousepos;
    Bounds bounds2;


    public Ray ray;
    public RaycastHit hit;

    bool draggingItem;
    GameObject draggedObject;
    Vector2 touchOffset;

    public Text tblin;
    public Text LosserText;



    int startblin;
	// Use this for initialization
	void Start () {
		scovoroda.Play ("idle");
        Instantiate(prefabblin);

        // Finds the new instance by its "blin" tag and parents it to the pan; pancakes spawned
        // later in wait are not parented.
        GameObject.FindGameObjectWithTag("blin").transform.parent = GameObject.Find("сковорода").transform;

            dropblin.active = true;
        StolBlinCollider.active = true;

        btnnext.SetActive(false);

        startblin = countblin.count;

        PanelLoseGameObject.SetActive(false);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
	
	// Update is called once per frame
	void Update () {
        if (dropblin.active == true && StolBlinCollider.active == true)
        {
            tblin.text = "" + startblin;
            if (startblin > 0)
            {
                if (HasInput)
                {
                    DragOrPickUp();
                }
                else
                {
                    if (draggingItem)
                    {
                        DropItem();
                    }
                }
            }
        }

        if (startblin == 0)
        {
            btnnext.SetActive(true);
        }

        if (dropblin.active == false || StolBlinCollider.active == false)
        {
            PanelLoseGameObject.SetActive(true);

            LosserText.text = Text_Language_local.Inst.Get_Text_StatGame(false);

            btnnext.SetActive(true);

        }
    }



    public void btn()
    {
        if (dropblin.active == false || StolBlinCollider.active == false)
        {
            SceneLoader.SwitchToScene(Scenes.blinsl);
        }
        else if (startblin == 0)
        {
            SceneLoader.SwitchToScene(Scenes.stolblin);

        }
    }


    static Vector2 CurrentTouchPosition
    {
        get
        {
            Vector2 inputPos;

                inputPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);


            return inputPos;
        }
    }
    void DragOrPickUp()
    {
        var inputPosition = CurrentTouchPosition;

        if (draggingItem)
        {
            draggedObject.transform.position = inputPosition + touchOffset;
        }
        else
        {
            // Casts a 0.5-unit ray from the pointer and drags only when the first hit is the
            // object currently tagged "blin". The grab offset stops the pancake jumping to the
            // pointer, and the pan's collider stays off while it is held.
            RaycastHit2D[] touches = Physics2D.RaycastAll(inputPosition, inputPosition, 0.5f);

            if (touches.Length > 0)
            {
                RaycastHit2D hit = touches[0];

                if (hit.transform != null && hit.transform.gameObject == GameObject.FindWithTag("blin"))
            {
                
                    draggingItem = true;
                    draggedObject = hit.transform.gameObject;

                    touchOffset = (Vector2)hit.transform.position - inputPosition;
                        GameObject.Find("сковорода").GetComponent<BoxCollider2D>().enabled = false;

                }
            }
        }
    }

    bool HasInput
    {
        get
        {
            bool hasInput= false;

                hasInput = Input.GetMouseButton(0);

            return hasInput;
        }
    }

    /// <summary>
    /// The coroutine runs only up to its first yield here, so the retag to "blinintarelka" happens
    /// before any new instance exists, and FindWithTag("blin") stops returning the dropped pancake.
    /// One second later, wait re-enables the pan collider and spawns the next pancake while the
    /// count is above 0.
    /// </summary>
    void DropItem()
    {
        
        StartCoroutine(wait());
        
        GameObject.FindWithTag ("blin").tag = "blinintarelka";
        startblin--;
        draggingItem = false;
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(1);
        GameObject.Find("сковорода").GetComponent<BoxCollider2D>().enabled = true;
        if (startblin > 0)
        {
            Instantiate(prefabblin);

        }

    }

}
