using OBTAVEL;
using UnityEngine;

/// <summary>
/// Pancake toss stage (level1): a tap on the pan shows blinup's slider and starts it, the next tap
/// stops it; a stop in the norm zone cooks a pancake for blinsl, the other zones spoil the toss.
/// </summary>
public class podbros : MonoBehaviour {

	public GameObject slider;

	public GameObject btnnext;

    public Ray ray;
    public RaycastHit hit;

	void Start () {
        btnnext.SetActive(false);
	}

	void Update () {
		if (Input.GetMouseButtonDown(0)) {
            if (blinup.stop == false) {
                blinup.stop = true;
                if (blinup.norm == true) {
                    countblin.count++;
                    btnnext.SetActive(true);
                }
            } else {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.name == "сковорода") {
                    slider.SetActive(true);
                    blinup.stop = false;
                }
            }
		}
	}

    /// <summary>
    /// Shown once a pancake is cooked: the cooked pancakes go on to the transfer stage.
    /// </summary>
    public void btn()
    {
        SceneLoader.SwitchToScene(Scenes.blinsl);
    }
}
