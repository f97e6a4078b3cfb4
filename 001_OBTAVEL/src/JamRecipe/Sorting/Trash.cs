using UnityEngine;

namespace JamRecipe.Sorting
{
    /// <summary>
    /// On the trash's own trigger collider: junk tipped off the dish falls in and is gone, which
    /// JamController.ClearDish waits for.
    /// </summary>
    public class Trash : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.GetComponent<Other>() != null)
                Destroy(other.gameObject);
        }
    }
}
