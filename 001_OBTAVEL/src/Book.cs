using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The recipe book: its locked pages show a lock sprite until "FullVersion" is set, then their recipe.
/// </summary>
public class Book : MonoBehaviour
{
    public static Book Instance;

    public Image[] lockedPages;
    public Sprite[] recipes;

    void Awake()
    {
        Instance = this;
        UpdatePages();
    }

    public void UpdatePages()
    {
        if (PlayerPrefs.GetInt("FullVersion") != 1)
            return;
        for (int i = 0; i < lockedPages.Length; i++)
            lockedPages[i].sprite = recipes[i];
    }
}
