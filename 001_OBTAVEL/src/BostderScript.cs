/*
 * Stores one TextAnchor value set in the Inspector and has no behaviour.
 */
using UnityEngine;

public class BostderScript : MonoBehaviour
{
    public TextAnchor me_position;
}
