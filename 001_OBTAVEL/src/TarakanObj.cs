using DG.Tweening;
using OBTAVEL;
using UnityEngine;

/// <summary>
/// The cockroach of the Jam scene (Jam.Tarakan). TarakanMove sets it running between random spots
/// on the table with its sound looping; a tap on it hides it again, and the sound stops once it is
/// hidden or gone with its scene.
/// </summary>
public class TarakanObj : MonoBehaviour
{
    public static void TarakanMove()
    {
        AudioController.PlaySound("spiderman", StreamGroup.FX, 1f, true);
        Jam.Instance.Tarakan.GetComponent<TarakanObj>().RandomMove();
    }

    private void OnMouseDown()
    {
        gameObject.SetActive(false);
        transform.DOKill();
    }

    private void OnDisable()
    {
        AudioController.StopSound("spiderman", StreamGroup.FX);
    }

    private void RandomMove()
    {
        Vector3 position = new Vector3(Random.Range(-3f, 1.8f), Random.Range(-.65f, 1), 0);
        float angle = Mathf.Atan2(position.y - transform.position.y, position.x - transform.position.x) * Mathf.Rad2Deg - 90;
        transform.rotation = Quaternion.Euler(0, 0, angle);
        transform.DOMove(position, Vector3.Distance(transform.position, position) * .5f).SetEase(Ease.Linear).OnComplete(RandomMove);
    }
}
