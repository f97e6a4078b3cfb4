/*
 * Enlarges the clock, then spins its three hands together for 5 s. The coroutine ends when the
 * hour hand's tween completes, which is also when the other hands stop.
 */
using System.Collections;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

namespace JamRecipe.Cooking
{
    public class Timer : MonoBehaviour
    {
        [SerializeField] private Transform hourArrow;
        [SerializeField] private Transform minutesArrow;
        [SerializeField] private Transform secondArrow;

        public IEnumerator StartTimer()
        {
            yield return transform.DOScale(1.75f, 2f).WaitForCompletion();
            AudioController.PlaySound("Clock", StreamGroup.FX);
            // -17280 degrees is 48 full turns and -720 is two. FastBeyond360 makes the hands spin
            // through every turn instead of taking the shortest way.
            secondArrow.DORotate(new Vector3(0, 0, -17280), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
            minutesArrow.DORotate(new Vector3(0, 0, -720), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
            yield return hourArrow.DORotate(new Vector3(0, 0, -60), 5f).SetEase(Ease.Linear).WaitForCompletion();
        }
    }
}
