/*
 * Turns a click on a book page into a scene change, chosen by the name of the sprite currently
 * shown in checkingImage. A sprite with none of the listed names instead starts a video through
 * SochoSdk. When that video finishes, the callback sets the FullVersion preference and asks
 * Book.Instance to update its pages.
 */
using OBTAVEL;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BookPageController : MonoBehaviour
{
    public Image checkingImage;

    public void Awake()
    {
        // A Button must sit on the same GameObject, or the AddListener call fails.
        Button button = GetComponent<Button>();
        button.onClick.AddListener(SceneNext);
    }

    public void SceneNext()
    {
        // Names must match exactly. The first match in the chain wins, so renaming a sprite asset
        // changes which scene it opens or sends it to the video branch.
        if (checkingImage.sprite.name == "бисквит")
        {
            SceneLoader.SwitchToScene(Scenes.Biscuit);
        }
        else if (checkingImage.sprite.name == "варенье")
        {
            SceneLoader.SwitchToScene(Scenes.NewJam);
        }
        else if (checkingImage.sprite.name == "еклеры")
        {
            SceneLoader.SwitchToScene(Scenes.Ekler);
        }
        else if (checkingImage.sprite.name == "блинчики")
        {
            SceneLoader.SwitchToScene(Scenes.level1);
        }
        else if (checkingImage.sprite.name == "кекс")
        {
            SceneLoader.SwitchToScene(Scenes.level2);
        }
        else if (checkingImage.sprite.name == "смузи")
        {
            SceneLoader.SwitchToScene(Scenes.IceCream);
        }
        else if (checkingImage.sprite.name == "торт")
        {
            SceneLoader.SwitchToScene(Scenes.level3);
        }
        else if (checkingImage.sprite.name == "яйцо")
        {
            SceneLoader.SwitchToScene(Scenes.level4);
        }
        else
        {
            Debug.Log("Buy me");

            // The lambda runs only after the video ends. FullVersion is stored before UpdatePages
            // is called.
            SochoSdk.PlayVideo(() =>
                               {
                                   // когда просмотр полной версии рекламы окончен - 
                                   PlayerPrefs.SetInt("FullVersion", 1);
                                   Book.Instance.UpdatePages();
                               }
            );
        }
    }
}
