/*
 * Makes a bubble poppable. A click hides its sprite and plays the particle effect and pop sound.
 * Half a second later ResetBubble moves the bubble back to where it was in Start, stops it and
 * raises OnBubbleReset for a listener to reclaim it. Touching its parent's collider resets it at
 * once.
 */
using UnityEngine;
using OBTAVEL;


public class BubbleFly : MonoBehaviour
{
    public static System.Action<GameObject> OnBubbleReset;

    private ParticleSystem ps;
    private SpriteRenderer sr;
    private Rigidbody2D rb2d;

    private Vector3 origin;

    private void Start()
    {
        ps = GetComponentInChildren<ParticleSystem>();
        sr = GetComponent<SpriteRenderer>();
        rb2d = GetComponent<Rigidbody2D>();

        origin = transform.position;
    }

    public void ResetBubble()
    {
        // A second tap or the parent's trigger during the pop delay must not reset it again.
        CancelInvoke();
        sr.enabled = true;
        transform.position = origin;
        rb2d.velocity = Vector2.zero;

        if (OnBubbleReset != null)
        {
            OnBubbleReset(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == transform.parent.gameObject)
        {
            ResetBubble();
        }
    }

    private void OnMouseDown()
    {
        sr.enabled = false;
        ps.Play();

        AudioController.PlaySound("buublePop");

        Invoke("ResetBubble", .5f);
    }
}
