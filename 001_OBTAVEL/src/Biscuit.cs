using UnityEngine;

/// <summary>
/// The biscuit mixing scene's controller, as far as the animation events of EventSoundController
/// and the oven and ice cream scenes use it: the shared tap gate, the stage, and the scene objects
/// the events animate.
/// </summary>
public class Biscuit : MonoBehaviour
{
    public enum Stage
    {
        mixingdough
    }

    public static Biscuit Instance;

    /// <summary>
    /// Static, so it is shared with the oven scene, which reads and clears the same gate.
    /// </summary>
    public static bool ActiveTap;

    public int egsnum;

    public GameObject SodaEffect;

    public Animator Mixer;

    public Animator Miska;

    public Animator Icebox;

    public GameObject Timer;

    public Stage Action;

    private void Awake()
    {
        Instance = this;
    }
}
