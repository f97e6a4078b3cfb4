/*
 * Exposes public hooks that forward eating events to the shared EatingController instance and play
 * eating sounds through AudioController.
 */
using OBTAVEL;
using UnityEngine;

public class CakeController : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    public void CakeEat()
    {
        EatingController.Instance.DestroyCake();
    }

    public void EndEat()
    {
        StartCoroutine(EatingController.Instance.wait());
    }
    public void EatSound()
    {
        // Integer Random.Range excludes its upper bound, so this picks eat_01 or eat_02.
        AudioController.PlaySound("eat_0" + Random.Range(1, 3), StreamGroup.FX, 1f, false);
    }
    public void EatJam()
    {
        AudioController.PlaySound("eat_03", StreamGroup.FX, 1f, false);
    }
}
