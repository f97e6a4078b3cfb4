using DG.Tweening;
using UnityEngine;

/// <summary>
/// The bin beside the dish (the parent of Jam.Bin). Once a pour is sorted and no fruit is left on
/// the dish, a tap tips the dish over the bin and throws its junk away; Jam.DishOver then turns the
/// dish back and sets IsActive again.
/// </summary>
public class ButtonBin : MonoBehaviour
{
    public bool IsActive = true;

    private void OnMouseDown()
    {
        if (!IsActive || Jam.Action != Jam.Actions.DropFruit || Jam.Instance.DishFruit())
        {
            return;
        }
        IsActive = false;
        Transform dish = Jam.Instance.Dish.transform;
        dish.DOMoveX(Jam.Instance.Bin.transform.position.x, 1f).OnComplete(() =>
        {
            dish.DORotate(new Vector3(0, 0, -70), 1f).OnComplete(() =>
            {
                foreach (Transform item in dish.GetComponentsInChildren<Transform>())
                {
                    if (item.tag == "other")
                    {
                        Destroy(item.gameObject);
                    }
                }
                // DishOver waits for the junk to be gone, then brings the dish back.
                Jam.Instance.IsOther = false;
            });
        });
    }
}
