/*
 * Plays a sound on start, then waits for a tap on the pudra object. That tap plays its "pudra"
 * animation and, seven seconds later, keeps the object tagged "DontDestroyFull" across the scene
 * load. It then sets EatingController.biscuit and switches to the Eating scene. Taps arrive
 * through the EasyTouch On_TouchStart event, which is subscribed while the component is enabled
 * and removed in OnDisable or after the first powder tap.
 */
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;

public class BiscuitDecoration : MonoBehaviour
{

    public Ray ray;
    public RaycastHit2D hit;

    [SerializeField]    public GameObject pudra;



    private void Start()
    {
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlaySound("hp-107", StreamGroup.FX, 1, false);
    }

    void OnEnable()
    {
        EasyTouch.On_TouchStart += Tap;
    }

    void OnDisable()
    {
        EasyTouch.On_TouchStart -= Tap;
    }


    void Tap(Gesture gesture)
    {
        if (gesture.pickedObject == pudra)
        {
            pudra.GetComponent<Animator>().Play("pudra");
            // The first tap on the powder stops listening, so only one delayed switch is scheduled.
            EasyTouch.On_TouchStart -= Tap;

            DOVirtual.DelayedCall(7, () =>
            {
                DontDestroyOnLoad(GameObject.FindWithTag("DontDestroyFull"));

                EatingController.biscuit = true;
                SceneLoader.SwitchToScene(Scenes.Eating);
            });


        }
    }



    /// <summary>
    /// Raycast version of the powder tap that reads the mouse position directly. It removes no
    /// event handler, so each call that hits pudra schedules another delayed scene switch.
    /// </summary>
    void Tap1()
    {

        hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.up);

        if (hit.collider != null)
        {
            if (hit.collider.gameObject == pudra)
            {
                pudra.GetComponent<Animator>().Play("pudra");

                DOVirtual.DelayedCall(7, () =>
                {
                    DontDestroyOnLoad(GameObject.FindWithTag("DontDestroyFull"));

                    EatingController.biscuit = true;
                    SceneLoader.SwitchToScene(Scenes.Eating);
                });


            }
        }
    }


    void Update()
    {
    }
}
