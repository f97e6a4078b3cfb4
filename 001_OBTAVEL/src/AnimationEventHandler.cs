/*
 * Relays calls to its two public methods: one invokes a UnityEvent set in the inspector, the other
 * plays an assigned clip on the FX stream.
 */
using OBTAVEL;
using UnityEngine;
using UnityEngine.Events;

public class AnimationEventHandler : MonoBehaviour {
    [SerializeField]
    private UnityEvent animationEvent;
    [SerializeField]
    private AudioClip sound;

    public void InvokeEvent() {
        animationEvent.Invoke();
    }

    public void PlaySound() {
        // Plays at full volume (1f); the false argument is passed to AudioController as set.
        AudioController.PlaySound(sound, StreamGroup.FX, 1f, false);
    }
}
