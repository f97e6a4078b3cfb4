/*
 * Runs the jam-cooking scene as a chain of tap-driven steps: drop fruit from the jar, wash it
 * under the valve, tip it into the saucepan, add sugar, pour water through the jug and glass,
 * light the fire, stir, then run the clock and leave the scene. Each coroutine ends by enabling
 * the collider of the object for the next step, so only the step that is due responds to taps.
 * isTapAllow gates all taps and is switched off during stirring, when isSwipeAllow takes over.
 * isFruitsWashed decides whether a colander tap bounces the colander or pours the fruit.
 */
using System.Collections;
using DG.Tweening;
using JamRecipe.Sorting;
using OBTAVEL;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JamRecipe.Cooking
{
    public class JamCookingController : MonoBehaviour
    {
        [SerializeField] private Colander colander;
        [SerializeField] private Sugar sugar;
        [SerializeField] private Jug jug;
        [SerializeField] private Glass glass;
        [SerializeField] private Timer timer;
        [SerializeField] private Valve valve;
        [SerializeField] private Saucepan saucepan;

        [SerializeField] private ParticleSystem fire;

        [Header("Hippo")] [SerializeField] private Hippo hippo;
        [SerializeField] private Transform hippoPosition;
        [SerializeField] private Transform hippoPosition1;
        [SerializeField] private Transform hippoPosition2;

        [Header("Jar")] [SerializeField] private Jar jar;
        [SerializeField] private Transform jarStartPosition;

        private Camera mainCamera;
        [SerializeField] private bool isTapAllow;
        [SerializeField] private bool isSwipeAllow;
        private bool isFruitsWashed;

        private void Awake()
        {
            // Reuses a jar kept from an earlier scene when one exists, otherwise spawns the
            // prefab. Either way, OnDestroy later calls Destroy on it.
            jar = Jar.SavedJar != null ? Jar.SavedJar : Instantiate(jar);
            mainCamera = Camera.main;
            isTapAllow = false;
            isSwipeAllow = false;
            isFruitsWashed = false;
        }

        private IEnumerator Start()
        {
            jar.transform.position = jarStartPosition.position;

            // Taps stay ignored until the opening dialogue has finished.
            yield return hippo.Talk("hp-142", "hp-143");

            isTapAllow = true;

            jar.ActiveForTap();
            mainCamera.CamStartProperties();
            mainCamera.CamMoveX(3.4f, 2.7f);
        }

        private void OnEnable()
        {
            EasyTouch.On_TouchStart += On_TouchStart;
            EasyTouch.On_Drag += On_Drag;
            EasyTouch.On_DragEnd += On_DragEnd;
        }

        private void OnDisable()
        {
            EasyTouch.On_TouchStart -= On_TouchStart;
            EasyTouch.On_Drag -= On_Drag;
            EasyTouch.On_DragEnd -= On_DragEnd;
        }
        
        private void On_Drag(Gesture g)
        {
            if (isSwipeAllow)
            {
                if (g.pickedObject == saucepan.gameObject)
                {
                    // Horizontal swipes on the saucepan stir, and any other direction pauses the
                    // spoon.
                    if (g.swipe == EasyTouch.SwipeDirection.Left || g.swipe == EasyTouch.SwipeDirection.Right)
                    {
                        saucepan.SpoonStir(true);
                    }
                    else
                    {
                        saucepan.SpoonStir(false);
                    }
                }
            }
        }

        private void On_DragEnd(Gesture g)
        {
            if (isSwipeAllow)
            {
                // Releasing the drag always pauses the spoon, wherever the drag ended.
                saucepan.SpoonStir(false);
            }
        }

        private void On_TouchStart(Gesture g)
        {
            if (isTapAllow)
            {
                if (g.pickedObject != null)
                {
                    if (g.pickedObject == jar.gameObject)
                    {
                        StartCoroutine(DropFruit());
                    }
                    else if (g.pickedObject == valve.gameObject)
                    {
                        // A second tap on an open valve only clears the flag. The WashFruits
                        // coroutine waiting on that flag then closes the valve itself.
                        if (valve.isValveOpen)
                        {
                            valve.isValveOpen = false;
                        }
                        else
                        {
                            StartCoroutine(WashFruits());
                        }
                    }
                    else if (g.pickedObject == colander.gameObject)
                    {
                        // Before washing is done, a tap bounces the colander. Once the fruit is
                        // washed, the same tap pours it into the saucepan.
                        if (isFruitsWashed)
                        {
                            StartCoroutine(DropToSaucepan());
                        }
                        else
                        {
                            colander.ThrowColander();
                        }
                    }
                    else if (g.pickedObject == sugar.gameObject)
                    {
                        StartCoroutine(AddSuger());
                    }
                    else if (g.pickedObject == jug.gameObject)
                    {
                        StartCoroutine(AddWaterGalss());
                    }
                    else if (g.pickedObject == glass.gameObject)
                    {
                        StartCoroutine(AddWaterSaucepan());
                    }
                    else if (g.pickedObject == saucepan.gameObject && !saucepan.onFire)
                    {
                        StartCoroutine(MakeJam());
                    }
                }
            }
        }

        private IEnumerator DropFruit()
        {
            yield return jar.StartCoroutine(jar.DropFruit(colander.transform));

            yield return new WaitForSeconds(2f);

            yield return jar.StartCoroutine(jar.MoveBack());

            yield return hippo.Talk("hp-144");

            // Unlocks the valve as the next step.
            valve.TapCollider = true;
        }

        private IEnumerator WashFruits()
        {
            valve.TapCollider = false;
            yield return valve.Open().WaitForCompletion();
            // Not awaited, so the colander slides in while the hippo is still talking.
            hippo.Talk("hp-145");

            colander.CloseCover();
            yield return colander.transform.DOMoveX(3.06f, 1f).WaitForCompletion();

            colander.TapCollider = true;

            // The player gets 10 s to bounce the colander under the running water.
            yield return new WaitForSeconds(10f);


            colander.TapCollider = false;
            colander.transform.DOMoveX(2.426f, 1f);
            // Snaps the colander back to the low rest height so later ThrowColander calls start
            // from a known height.
            colander.transform.DOMoveY(-0.258f, 0.1f);

            yield return hippo.Talk("hp-146");

            valve.TapCollider = true;

            // Waits for the second valve tap, which clears isValveOpen in On_TouchStart.
            yield return new WaitWhile(() => valve.isValveOpen);

            valve.TapCollider = false;
            yield return valve.Close().WaitForCompletion();

            // Set only after the valve has closed, so colander taps before this point still
            // bounce.
            isFruitsWashed = true;

            yield return hippo.Talk("hp-147");

            colander.TapCollider = true;
        }
        
        private IEnumerator DropToSaucepan()
        {
            colander.TapCollider = false;
            hippo.Move(hippoPosition1.position, 3f,Hippo.Direction.None,Hippo.Direction.Right);
            mainCamera.CamProperties(-3.91f, 0.3f, 2.8f);
            yield return colander.StartCoroutine(colander.DropToSaucepan(jar.Fruits, saucepan.transform));

            hippo.Talk("hp-148");
            sugar.TapCollider = true;
        }

        private IEnumerator AddSuger()
        {
            sugar.TapCollider = false;
            // Sugar is added twice, and each wait matches the animation length that AddSugar
            // returns.
            yield return new WaitForSeconds(sugar.AddSugar());

            hippo.Talk("hp-149");
            yield return new WaitForSeconds(sugar.AddSugar());

            yield return hippo.Talk("hp-150");
            jug.TapCollider = true;
        }

        private IEnumerator AddWaterGalss()
        {
            jug.TapCollider = false;
            // If the glass already holds water, the jug refuses and the hippo comments. The jug is
            // re-enabled in both cases.
            if (glass.isGlassFull)
            {
                yield return hippo.Talk("hp-152");
            }
            else
            {
                yield return new WaitForSeconds(jug.PourWater());
                glass.TapCollider = true;
            }

            jug.TapCollider = true;
        }
        
        private IEnumerator AddWaterSaucepan()
        {
            jug.TapCollider = false;
            glass.TapCollider = false;

            // The jug starts at 2 and drops by one per pour. The first glass tap sees 1 and
            // re-enables the jug; the second sees 0 and fills the saucepan. The check is taken
            // before the glass pours.
            bool isJugEmpty = jug.waterCounter == 0;
            if (isJugEmpty)
            {
                saucepan.AddWater();
            }
            
                yield return new WaitForSeconds(glass.PourWater());

            if (isJugEmpty)
            {
                fire.Play();
                AudioController.PlaySound("stove", StreamGroup.FX);
                yield return hippo.Talk("hp-153");
                saucepan.TapCollider = true;
            }
            else
            {
                jug.TapCollider = true;
            }
        }

        private IEnumerator MakeJam()
        {
            saucepan.TapCollider = false;
            // Moving to the fire sets onFire, after which saucepan taps no longer restart this
            // coroutine.
            yield return saucepan.MoveToFire().WaitForCompletion();
            fire.Stop();
            yield return hippo.Talk("hp-154");
            
            // Switches input from taps to swipes for a 10 s stirring phase, the same length as the
            // colour tween in StartSpoonStir.
            isTapAllow = false;
            isSwipeAllow = true;
            saucepan.TapCollider = true;
            saucepan.StartSpoonStir();
            yield return new WaitForSeconds(10f);
            
            isSwipeAllow = false;
            saucepan.TapCollider = true;
            // Leaves the spoon paused even if the player was mid-drag when the window closed.
            saucepan.SpoonStir(false);

            StartCoroutine(FinishTimer());
        }
        
        private IEnumerator FinishTimer()
        {
            hippo.Move(hippoPosition1.position + Vector3.left, 2f,Hippo.Direction.Left);
            mainCamera.ToStartPosition();
            yield return timer.StartCoroutine(timer.StartTimer());
        
            // The hippo is placed at a fixed spot and walks back in before the closing line and
            // the scene change.
            hippo.transform.position = hippoPosition2.position;
            yield return hippo.Move(hippoPosition.position, 2f);
            yield return hippo.Talk("hp-155");
        
            yield return new WaitForSeconds(0.5f);
            SceneLoader.SwitchToScene(Scenes.NewJamInBank);
        }
        
        private void OnDestroy()
        {
            if (jar != null)
            {
                // Destroys the jar carried between scenes, whether it was reused or newly spawned.
                jar.Destroy();
            }
        }
    }
}
