/*
 * Sequences the jar-canning step in two phases. First, taps on empty jars start a spoon pour,
 * until four jars are filled. Then taps on caps close jars, until four are closed. After that,
 * EatingController.jam is set and the Eating scene loads. Each tap starts a coroutine that waits
 * for the clip length returned by Spoon.PourJam or Cap.CloseJar. counter counts pours in the first
 * phase and is reset to count caps in the second.
 */
using OBTAVEL;
using OBTAVEL.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JamRecipe.Canning
{
    public class CanningController : MonoBehaviour
    {
        private enum Action
        {
            PourJam,
            CloseJar,
            None
        }

        private Action currentAction;

        [SerializeField] private Hippo hippo;
        [SerializeField] private Spoon spoon;
        
        /// <summary>
        /// Cleared during each pour so a second jar can't start mid-pour; cap taps don't clear it.
        /// </summary>
        private bool isTapAllow;
        private int counter;

        private IEnumerator Start()
        {
            counter = 0;
            yield return hippo.Talk(new string[] { "hp-156" });

            currentAction = Action.PourJam;
            isTapAllow = true;
        }

        private void OnEnable()
        {
            EasyTouch.On_TouchStart += On_TouchStart;
        }

        private void OnDisable()
        {
            EasyTouch.On_TouchStart -= On_TouchStart;
        }

        private void On_TouchStart(Gesture g)
        {
            if(isTapAllow && g.pickedObject != null)
            {
                switch (currentAction)
                {
                    case Action.PourJam:

                        Jar jar = g.pickedObject.GetComponent<Jar>();

                        if(jar != null && jar.isEmpty)
                            StartCoroutine(AddJamroutine(jar));

                        break;
                    case Action.CloseJar:

                        Cap cap = g.pickedObject.GetComponent<Cap>();

                        if(cap != null)
                            StartCoroutine(CloseJaroutine(cap));
                        
                        break;
                }
            }
        }

        private IEnumerator AddJamroutine(Jar jar)
        {
            isTapAllow = false;
            counter++;

            // Marked full at once, so the same jar can't be picked again.
            jar.isEmpty = false;
            yield return new WaitForSeconds(spoon.PourJam(jar));

            if(counter >= 4)
            {
                currentAction = Action.CloseJar;
                counter = 0;

                // hp-158 is waited on before taps reopen; hp-159 starts without waiting.
                yield return hippo.Talk(new string[] { "hp-158" });
                hippo.Talk(new string[] { "hp-159" });
                isTapAllow = true;
            }
            else
            {
                isTapAllow = true;
                hippo.Talk(new string[] { "hp-157" });
            }
        }

        private IEnumerator CloseJaroutine(Cap cap)
        {
            // counter grows only after the cap's clip length has passed, so the fourth cap
            // finishes the scene once its animation time is over.
            yield return new WaitForSeconds(cap.CloseJar());
            counter++;

            OBTAVEL.AudioController.PlaySound("cork");

            if(counter >= 4)
            {
                StartCoroutine(Finish());
            }
            else
            {
                hippo.Talk(new string[] { "hp-149" });
            }
        }

        private IEnumerator Finish()
        {
            isTapAllow = false;
            EatingController.jam = true;
            yield return hippo.Talk(new string[] { $"hp-160", $"hp-161", $"hp-162" });
            SceneLoader.SwitchToScene(Scenes.Eating);
        }
    }
}
