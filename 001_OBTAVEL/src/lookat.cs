using UnityEngine;

/// <summary>
/// On the knife: while IsKnife is set (the butter can be cut), the knife follows the pointer.
/// </summary>
public class lookat : MonoBehaviour
{
    public static bool IsKnife;

    void Update()
    {
        if (IsKnife)
        {
            Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(mouse.x, mouse.y, transform.position.z);
        }
    }
}
