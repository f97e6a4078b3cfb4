/*
 * Keeps its game object alive across scene loads, starting from Awake.
 */
using UnityEngine;

public class DontDestroyMe : MonoBehaviour {

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

    }
}
