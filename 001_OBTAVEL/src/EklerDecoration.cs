/*
 * Lets the player glaze three eclairs in turn by tapping sugar or chocolate. Each accepted tap
 * plays the matching animation state, fades that eclair's glaze sprite to white and advances a
 * step counter. The static IsGlaze flag blocks further taps until it is true again. Once all three
 * are glazed and the flag is true, Update shows the ingredient and hides both sources.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using OBTAVEL;

public class EklerDecoration : MonoBehaviour
{
    public enum Decoration { sugar, shocolate};
    public GameObject ingridient;
    /// <summary>
    /// Step counter: values 1 to 3 pick the eclair and the animation suffix, 4 means all are
    /// glazed, and 5 stops Update from finishing twice.
    /// </summary>
    private int action = 1;

    public Animator sugar;
    public Animator shocolate;
    public static bool IsGlaze;
    public Decoration glaze;
    public List<GameObject> Ekler;
    private void Start()
    {
        AudioController.PlaySound("hp-95", StreamGroup.FX);
        EklerDecoration.IsGlaze = true;
    }
    void OnEnable()
    {
        // Paired with OnDisable so that Tap only runs while this component is enabled.
        EasyTouch.On_TouchStart += Tap;
    }
    void OnDisable()
    {
        EasyTouch.On_TouchStart -= Tap;
    }
    private void Tap(Gesture gesture)
    {
        if (gesture.pickedObject == null)
            return;
        if (gesture.pickedObject.tag == "sugar")
        {
            // For example, with action at 2 this plays "sugar_2" and, after a 1.3 s delay, tints
            // Ekler[1] white over 2 s.
            if(action <= 3 && IsGlaze == true) {
                IsGlaze = false;
                sugar.Play("sugar_" + action);
                glaze = Decoration.sugar;
                Ekler[action - 1].gameObject.transform.Find("сахар").GetComponent<SpriteRenderer>().DOColor(Color.white, 2).SetDelay(1.3f);
                action++;
            }
        }
        if (gesture.pickedObject.tag == "shocolate")
        {
            if (action <= 3 && IsGlaze == true)
            {
                IsGlaze = false;
                Debug.Log("shoco_" + action);
                shocolate.Play("shoco_" + action);
                Ekler[action - 1].gameObject.transform.Find("шоколад").GetComponent<SpriteRenderer>().DOColor(Color.white, 2).SetDelay(1.3f);
                glaze = Decoration.shocolate;
                action++;
            }
        }
    }
    private void Update()
    {
        // Setting action to 5 makes this block run once.
        if(action == 4 && EklerDecoration.IsGlaze == true)
        {         
            ingridient.SetActive(true);
            GameObject.FindGameObjectWithTag("sugar").SetActive(false);
            GameObject.FindGameObjectWithTag("shocolate").SetActive(false);
            action = 5;
        }
    }
}
