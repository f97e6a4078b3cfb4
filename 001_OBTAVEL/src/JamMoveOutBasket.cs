/*
 * Moves one dropped item from the basket into the dish. When a fruit is tapped, the item flies
 * into Jam's Bank and reports back to Jam. Jam.DropFruit adds this component right after parenting
 * the item to Dish, so Start's local-position tween is relative to the dish. Once a fruit lands in
 * the bank, the component removes itself and leaves a JamStoveCollision in its place.
 */
using DG.Tweening;
using UnityEngine;

public class JamMoveOutBasket : MonoBehaviour
{
    private bool IsSent;

    private void Start()
    {
        // Kinematic while tweening to PointList[1]; physics takes over from there.
        gameObject.AddComponent<Rigidbody2D>();
        GetComponent<Rigidbody2D>().isKinematic = true;
        gameObject.transform.DOMove(Jam.Instance.PointList[1].transform.position, 0.1f).OnComplete(() =>
        {
            gameObject.GetComponent<SpriteRenderer>().sortingOrder = 12;
            GetComponent<Rigidbody2D>().isKinematic = false;
            // Lands within -1.5..1.5 in x and -0.8..1 in y around PointList[2]'s local position,
            // over 0.3 s.
            gameObject.transform.DOLocalMove(new Vector3(Jam.Instance.PointList[2].transform.localPosition.x + Random.Range(-1.5f, 1.5f), Jam.Instance.PointList[2].transform.localPosition.y + Random.Range(-0.8f, 1f)), 0.3f)
            .SetEase(Ease.InSine);
        }).SetEase(Ease.InSine);
    }
    private void OnMouseDown()
    {
        // A fruit already flying to the jar is sent only once.
        if (tag == "fruit" && !IsSent)
        {
            IsSent = true;
            OBTAVEL.AudioController.Release(OBTAVEL.StreamGroup.VOICE);
            OBTAVEL.AudioController.PlaySound("hp-" + Random.Range(130, 133));

            var roll = Random.Range(0, 100);
            GetComponent<Rigidbody2D>().isKinematic = true;
            // Rolls 90–99 out of 0–99 give a 10% chance, and IsTarakanKill limits this to once per
            // scene.
            if (roll >= 90 && !Jam.Instance.IsTarakanKill)
            {
                TarakanObj.TarakanMove();
                Jam.Instance.Tarakan.SetActive(true);
                Jam.Instance.IsTarakanKill = true;
            }
            // Checked after 0.1 s: hp-139 plays when no fruit is left in the dish but other items
            // still are.
            DOVirtual.DelayedCall(0.1f, () =>
            {
                if (!Jam.Instance.DishFruit() && Jam.Instance.DishOver())
                {
                    OBTAVEL.AudioController.Release(OBTAVEL.StreamGroup.VOICE);
                    OBTAVEL.AudioController.PlaySound("hp-139");
                }
            });
            Fruit();
        }
        if (tag == "other")
        {
            Other();
        }
    }
    private void Fruit()
    {
        // X and Y are tweened separately with different easings, giving a curved 0.3 s path to
        // PointToBank[2].
        gameObject.transform.DOMoveX(Jam.Instance.PointToBank[2].transform.position.x, 0.3f).SetEase(Ease.OutCubic);
        gameObject.transform.DOMoveY(Jam.Instance.PointToBank[2].transform.position.y, 0.3f).SetEase(Ease.InSine).OnComplete(() =>
        {
            // Reparenting first takes this fruit out of Dish, so the DishFruit check below no
            // longer counts it.
            gameObject.transform.SetParent(Jam.Instance.Bank.transform);
            GetComponent<Rigidbody2D>().isKinematic = false;
            GetComponent<AudioSource>().enabled = true;
            if (!Jam.Instance.DishFruit())
            {
                // With no fruit left in the dish, zeroing countObj reopens DropFruit's guard and
                // Update's pour-end check.
                Jam.Instance.countObj = 0;
                CamProperties.CamSize.CamProperties(CamProperties.CamSize.CamPosX, CamProperties.CamSize.CamPosY, CamProperties.CamSize.CamOrthoSize, 1f, false, 0);
            }
            Jam.Instance.allfruit += 1;
            gameObject.AddComponent<JamStoveCollision>();
            // Only this component is destroyed; the fruit stays in Bank with JamStoveCollision
            // attached.
            Destroy(this);
        }).SetEase(Ease.OutBack,5);
    }

    private void Other()
    {
        OBTAVEL.AudioController.Release(OBTAVEL.StreamGroup.VOICE);
        // The upper bound is excluded, so one of hp-133 to hp-136 plays.
        OBTAVEL.AudioController.PlaySound("hp-" + Random.Range(133, 137));
    }
}
