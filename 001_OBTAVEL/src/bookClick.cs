/*
 * A Button click shows the book's Animator object, hides this button's object and plays the
 * "appear" state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

public class bookClick : MonoBehaviour
{
    public Animator bookAnimator;

    void Awake()
    {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(OpenBook);
    }

    void OpenBook()
    {
        bookAnimator.gameObject.SetActive(true);
        gameObject.SetActive(false);
        bookAnimator.Play("appear");
    }

	void Start () {
	}
}
