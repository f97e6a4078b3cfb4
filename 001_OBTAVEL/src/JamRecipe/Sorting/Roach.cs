/*
 * A roach that wanders to random points with a looping sound until it is stopped. Each move tween
 * schedules the next from its OnComplete, so movement continues without an update loop. StopMove
 * hides the roach, resets it and kills its tweens to end the chain.
 */
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

namespace JamRecipe.Sorting    
{
    public class Roach :MonoBehaviour
    {
        public void StartMove()
        {
            AudioController.PlaySound("spiderman", StreamGroup.FX, 1f, true);
            RandomMove();
        }

        public void OnPointerDown()
        {
            StopMove();
        }
        
        public void StopMove()
        {
            gameObject.SetActive(false);
            transform.position = Vector3.zero;
            // Killing the tweens here stops the OnComplete chain; otherwise RandomMove would keep
            // scheduling moves.
            transform.DOKill();
            AudioController.StopSound("spiderman", StreamGroup.FX);
        }

        private void RandomMove()
        {
            Vector3 position = new Vector3(Random.Range(-3f, 1.8f), Random.Range(-.65f, 1), 0);
            // A duration of half the distance means a constant speed of 2 units per second; for
            // example, a point 4 units away takes 2 seconds.
            transform.DOMove(position, Speed(position)).SetEase(Ease.Linear).OnComplete(RandomMove);

            transform.rotation = LookAt(position);
        }

        private float Speed(Vector3 nextPosition)
        {
            float distance = Vector3.Distance(transform.position, nextPosition);
            return distance * .5f;
        }
        
        private Quaternion LookAt(Vector3 lookPosition)
        {
            // Atan2 measures the angle from +x, and subtracting 90 turns the object's local up
            // axis toward the target.
            float angle = Mathf.Atan2(lookPosition.y - transform.position.y, lookPosition.x - transform.position.x) * Mathf.Rad2Deg - 90;
            return Quaternion.Euler(0,0, angle);
        }
    }
}
