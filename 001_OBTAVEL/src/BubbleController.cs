using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleController : MonoBehaviour
{
    public bool isActive;
    private Queue<GameObject> bubbleStack;
    private float resetTime;

    public void Awake()
    {
        isActive = false;

        // Every child bubble starts queued and is reused; none are created later.
        bubbleStack = new Queue<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            bubbleStack.Enqueue(transform.GetChild(i).gameObject);
        }
    }

    private void Update()
    {
        if (isActive)
        {
            // Releases one bubble, then waits a random 0.63 to 2.5 seconds before the next.
            if (bubbleStack.Count > 0 && resetTime <= 0)
            {
                GameObject go = bubbleStack.Dequeue();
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
        // The event is static, so subscribe only while enabled to avoid calls after disable.
        BubbleFly.OnBubbleReset += AddBubble;
    }


    private void OnDisable()
    {
        BubbleFly.OnBubbleReset -= AddBubble;
    }

    private void AddBubble(GameObject go)
    {
        // A returned bubble is hidden and waits at the back of the queue.
        go.SetActive(false);
        bubbleStack.Enqueue(go);
    }
}
