using UnityEngine;

public class StolBlinCollider : MonoBehaviour
{
    public static bool active;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Any 2D collision clears the static flag; nothing here sets it to true.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
            active = false;
    }

}
