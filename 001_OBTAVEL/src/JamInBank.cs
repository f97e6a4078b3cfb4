/*
 * Drives a jar-filling step by object name. Tapping each of the jars "банка", "банка (1)", "банка
 * (2)" and "банка (3)" once plays its spoon animation. After all four jars have been tapped,
 * tapping objects named "крышка" plays their lid animation. Update watches countUpBank; at the
 * fourth lid it sets EatingController.jam, chains three voice clips and loads the Eating scene.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using OBTAVEL.Audio;

public class JamInBank : MonoBehaviour
{
    public static JamInBank Instance;
    public Animator spoonAnimator;
    /// <summary>
    /// Index 0–3 of the jar tapped last.
    /// </summary>
    public int CountBank;
    public int countUpBank;
    public int countClosedBank;
    public List<GameObject> Bank = new List<GameObject>();
    public bool ActiveTap;
    /// <summary>
    /// One flag per jar, so each jar answers only one tap; all four must be set before lids
    /// respond.
    /// </summary>
    bool bank1;
    bool bank2;
    bool bank3;
    bool bank4;
    public GameObject upBank;
    void Start()
    {
        Instance = this;
        ActiveTap = true;
        // Destroys the first object tagged "bank" found when this scene starts.
        Destroy(GameObject.FindWithTag("bank"));
        OBTAVEL.AudioController.PlaySound("hp-156");
    }
    private void Update()
    {
        if (countUpBank >= 4)
        {
            // Zeroing the counter makes this block run once; each clip is queued for when the
            // previous one ends, and the scene switches after the third.
            countUpBank = 0;
            EatingController.jam = true;
            OBTAVEL.AudioController.Release(OBTAVEL.StreamGroup.VOICE);
            OBTAVEL.AudioController.PlaySound("hp-160");
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-160").length, () =>
            {
                OBTAVEL.AudioController.PlaySound("hp-161");
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-161").length, () =>
                {
                    OBTAVEL.AudioController.PlaySound("hp-162");
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-162").length, () =>
                    {
                        OBTAVEL.SceneLoader.SwitchToScene(OBTAVEL.Scenes.Eating);
                    });
                });
            });
        }
    }
    private void OnEnable()
    {
        EasyTouch.On_TouchStart += Tap;
    }
    private void OnDisable()
    {
        EasyTouch.On_TouchStart -= Tap;
    }
    void Tap(Gesture gesture)
    {
        if (gesture.pickedObject == null)
        {
            return;
        }
        // Only jar taps are gated by ActiveTap; the lid check below runs regardless of it.
        if (ActiveTap)
        {
            if (gesture.pickedObject.name == "банка" && !bank1)
            {
                countClosedBank += 1;
                bank1 = true;
                // Every jar branch clears ActiveTap, so no further jar responds until it is set
                // true again.
                ActiveTap = false;
                spoonAnimator.Play("spoonJam");
                CountBank = 0;
            }

            if (gesture.pickedObject.name == "банка (1)" && !bank2)
            {
                countClosedBank += 1;
                bank2 = true;
                spoonAnimator.Play("spoonJam1");
                // The increments add to whatever sorting orders earlier jars left; e.g. jar (1)
                // then jar (2) raises a sprite other than "water (2)" by 11 + 9 = 20, and "water
                // (2)" by 4 + 2 = 6.
                foreach (SpriteRenderer sr in spoonAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>())
                {
                    if (sr.name == "water (2)")
                    {
                        sr.sortingOrder += 4;
                    }
                    else
                    {
                        sr.sortingOrder += 11;
                    }
                }
                CountBank = 1;
                ActiveTap = false;
            }
            if (gesture.pickedObject.name == "банка (2)" && !bank3)
            {
                countClosedBank += 1;
                bank3 = true;
                spoonAnimator.Play("spoonJam2");
                foreach (SpriteRenderer sr in spoonAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>())
                {
                    if (sr.name == "water (2)")
                    {
                        sr.sortingOrder += 2;
                    }
                    else
                    {
                        sr.sortingOrder += 9;
                    }
                }
                CountBank = 2;
                ActiveTap = false;
            }
            if (gesture.pickedObject.name == "банка (3)" && !bank4)
            {
                countClosedBank += 1;
                bank4 = true;
                spoonAnimator.Play("spoonJam3");
                foreach (SpriteRenderer sr in spoonAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>())
                {
                    if (sr.name == "water (2)")
                    {
                        sr.sortingOrder += 6;
                    }
                    else
                    {
                        sr.sortingOrder += 13;
                    }
                }
                CountBank = 3;
                ActiveTap = false;
            }
        }
        if (gesture.pickedObject.name == "крышка" && bank1 && bank2 && bank3 && bank4)
        {
            upBank = gesture.pickedObject.gameObject;
            upBank.GetComponent<Animator>().Play("upBank");
            OBTAVEL.AudioController.Release(OBTAVEL.StreamGroup.VOICE);
            OBTAVEL.AudioController.PlaySound("hp-149");
            // Disabling the lid's collider stops the same lid from being counted twice.
            upBank.GetComponent<BoxCollider2D>().enabled = false;
            countUpBank += 1;
        }
    }
}
