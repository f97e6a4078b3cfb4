/*
 * Closes one jar on request: CloseJar marks the cap as on its jar, turns off its collider so it
 * can't be picked again, plays upBank and returns that clip's length for the caller to wait on.
 */
using UnityEngine;

namespace JamRecipe.Canning
{
    public class Cap : MonoBehaviour
    {
        [SerializeField] private Jar jar;
        [SerializeField] private Animator animator;

        private BoxCollider2D bc2d;
        public bool onJar;

        private static string upBank = "upBank";

        private void Awake()
        {
            bc2d = GetComponent<BoxCollider2D>();
            animator = GetComponent<Animator>();
            onJar = false;
        }

        public float CloseJar()
        {
            onJar = true;
            bc2d.enabled = false;
            animator.Play(upBank);
            return OBTAVEL.Utils.GetClipLength(animator, upBank);
        }
    }
}
