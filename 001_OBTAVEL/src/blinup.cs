/*
 * Drives a back-and-forth power slider. While the static stop flag is false, the value moves 2
 * units per frame, turns at each end, and leaves exactly one of nedobros (15 or less), perebros
 * (85 or more) or norm (in between) true. The sound plays on the first such frame with sounds
 * enabled and pauses whenever stop is true.
 */
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class blinup : MonoBehaviour {
	
	public Slider slider;

	bool down;

	bool up;

    bool playsound;

	public static bool norm;
	public static bool perebros;
	public static bool nedobros;


   public static bool stop;

    public AudioSource auds;
	// Use this for initialization
	void Start () {
		down = true;
        GameObject.Find("Slider").SetActive(false);
        stop = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        playsound = true;
    }
	
	// Update is called once per frame
	void Update () {

		if (stop == false) {
                if (playsound && GameSettings.IsSoundsEnabled())
                {
                    auds.Play();

                    playsound = false;
                }
			
            // The end checks come before the move, so after reaching maxValue the next frame turns
            // and moves back by 2.
            if (slider.value == slider.minValue) {
                up = false;
                down = true;
            }
            if (slider.value == slider.maxValue) {
                up = true;
                down = false;
            }

            if (down == true) {
			
                slider.value = Mathf.MoveTowards(slider.value, slider.maxValue, 2);
		}

            if (up == true) {

                slider.value = Mathf.MoveTowards(slider.value, slider.minValue, 2);

		}

			if (slider.value <= 15) {
				nedobros = true;
				perebros = false;
				norm = false;
			}

			if (slider.value >= 85) {
				perebros = true;
				nedobros = false;
				norm = false;
				}

			if (slider.value > 15 && slider.value < 85) {
				perebros = false;
				nedobros = false;
				norm = true;
				}

            } else {
                auds.Pause();
        }

		}
}
