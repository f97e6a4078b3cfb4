/*
 * Drives the cold-water tap. Open and Close set isValveOpen, start or stop the water particles and
 * the running-water sound, and return the handle's rotation tween so the caller can await it. The
 * controller also clears isValveOpen on its own, as a signal, before Close is called.
 */
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

namespace JamRecipe.Cooking
{
    public class Valve : MonoBehaviour
    {
        private BoxCollider2D tapCollider;
        [SerializeField] private ParticleSystem water;
        [SerializeField] private Transform coldValve;
        
        public bool isValveOpen;

        public bool TapCollider
        {
            get => tapCollider.enabled;
            set => tapCollider.enabled = value;
        }
        
        private void Awake()
        {
            tapCollider = GetComponent<BoxCollider2D>();
            isValveOpen = false;
        }

        public Tween Open()
        {
            isValveOpen = true;
            AudioController.PlaySound("tap", StreamGroup.FX);
            water.Play();
            AudioController.PlaySound("water3", StreamGroup.FX, 1, true);
            // A half turn opens the valve, and Close rotates it back to zero.
            return coldValve.DORotate(new Vector3(0, 0, 180), 1f);
        }
        
        public Tween Close()
        {
            isValveOpen = false;
            AudioController.PlaySound("tap", StreamGroup.FX);
            water.Stop();
            AudioController.StopSound("water3", StreamGroup.FX);
            return coldValve.DORotate(new Vector3(0, 0, 0), 1f);
        }
    }
}
