/*
 * Onclick logs a message and then calls the SochoSdk singleton's OnQuitGame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Back_ : MonoBehaviour
{
    public void Onclick()
    {
        Debug.Log("QUIET");
        SochoSdk.Instance.OnQuitGame();
    }
}
