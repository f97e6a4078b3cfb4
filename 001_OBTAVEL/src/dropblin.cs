using UnityEngine;

/// <summary>
/// The floor below the table: the second loss flag of the pancake transfer stage, beside
/// StolBlinCollider.active. blinsl sets it true on start; a pancake falling onto the floor clears it.
/// </summary>
public class dropblin : MonoBehaviour
{
    public static bool active;

    private void OnCollisionEnter2D(Collision2D coll)
    {
            active = false;
    }

}
