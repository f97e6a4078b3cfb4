/*
 * Lets the player drag sprites with the mouse and drop them onto the sprite renderer in _blin.
 * Each frame, Update moves or picks up an item while the left button is held, and drops the held
 * item on release. A drop whose renderer bounds overlap _blin's bounds parents the item to _blin
 * and removes its box collider. Any other drop snaps the item back to where it was picked up. On
 * the third drop this component sets the static Drawline.ar flag. Once the static stolblin.dest
 * flag is raised, this object destroys itself.
 */
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

    public class DragAndDropIngridient : MonoBehaviour
    {
        bool draggingItem = false;
        GameObject draggedObject;
        Vector2 touchOffset;
        Vector2 startpos;
        Vector2 startscale;
        int perenos;
        public GameObject tarelka;
        Bounds itemBounds;
        Bounds bounds2;
        Bounds bounds3;
        Bounds blinBounds;
        float dist;
        [SerializeField]
        SpriteRenderer _blin;
        // Use this for initialization
        void Start()
        {
            // Cleared here so that only a later raise of the static flag destroys this object.
            stolblin.dest = false;
        }
        // Update is called once per frame
        void Update()
        {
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
                // The cast starts at the pointer and runs 0.5 units along the pointer's own
                // position vector. Only the first hit is used, whichever object it belongs to.
                RaycastHit2D[] touches = Physics2D.RaycastAll(inputPosition, inputPosition, 0.5f);

                if (touches.Length > 0)
                {
                    RaycastHit2D hit = touches[0];
                    if (hit.transform != null)
                    {
                        draggingItem = true;
                        draggedObject = hit.transform.gameObject;
                        startpos = draggedObject.transform.position;
                        Debug.Log(hit.transform.lossyScale);
                        // Keeps the grab point. For example, an item at (2,1) grabbed at (2.5,1)
                        // gives an offset of (-0.5,0), so the item follows the pointer without
                        // jumping to its centre.
                        touchOffset = (Vector2)hit.transform.position - inputPosition;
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

            // Overlap is tested on world-space renderer bounds, not on colliders, so a corner
            // touching the target counts as a hit.
            blinBounds = _blin.bounds;
            itemBounds = draggedObject.GetComponent<Renderer>().bounds;

            if (itemBounds.Intersects(blinBounds))
            {

                
                // Without its box collider, the item can no longer be hit by the pick-up raycast.
                Destroy(draggedObject.GetComponent<BoxCollider2D>());
                Destroy(draggedObject.GetComponent<DragAndDropIngridient>());
                
                AudioController.PlaySound("decor", StreamGroup.FX, 1, false);
                draggedObject.transform.parent = _blin.transform;
            }
            else draggedObject.transform.position = startpos;
            // Counts every release, whether it landed on the target or not.
            perenos++;
            if (perenos == 3)
            {
                Drawline.ar = true;
            }
        // Cleared so the next press starts a fresh pick-up instead of moving the last item.
        draggingItem = false;
        }
    }
