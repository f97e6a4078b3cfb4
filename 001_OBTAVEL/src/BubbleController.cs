/*
 * Releases child bubbles one at a time while isActive is true. Awake queues every child, and
 * Update shows one each time a random 0.63–2.5 s countdown runs out. Bubbles returned through
 * BubbleFly.OnBubbleReset are hidden and queued again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleController : MonoBehaviour
{
    public bool isActive;
    private Queue<GameObject> bubbleQueue;
    private float resetTime;

    public void Awake()
    {
        isActive = false;

        bubbleQueue = new Queue<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            bubbleQueue.Enqueue(transform.GetChild(i).gameObject);
        }
    }

    private void Update()
    {
        if (isActive)
        {
            // resetTime starts at zero, so the first bubble appears at once. With an empty queue
            // the timer drops below zero, so a returned bubble appears on the next frame.
            if (bubbleQueue.Count > 0 && resetTime <= 0)
            {
                GameObject go = bubbleQueue.Dequeue();
                go.SetActive(true);

                resetTime = Random.Range(.63f, 2.5f);
            }
            else if (resetTime >= 0)
            {
                resetTime -= Time.deltaTime;
            }
        }
    }

    private void OnEnable()
    {
        BubbleFly.OnBubbleReset += AddBubble;
    }


    private void OnDisable()
    {
        BubbleFly.OnBubbleReset -= AddBubble;
    }

    private void AddBubble(GameObject go)
    {
        go.SetActive(false);
        bubbleQueue.Enqueue(go);
    }
}
