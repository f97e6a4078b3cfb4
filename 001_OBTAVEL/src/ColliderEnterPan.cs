using UnityEngine;

/// <summary>
/// Added by Ekler to each cut butter piece: the first time the piece enters the pan it counts in
/// Ekler.EnterCollider, once only.
/// </summary>
public class ColliderEnterPan : MonoBehaviour
{
    private bool IsEnter;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "кастрюля" && !IsEnter)
        {
            IsEnter = true;
            Ekler.EnterCollider++;
        }
    }
}
