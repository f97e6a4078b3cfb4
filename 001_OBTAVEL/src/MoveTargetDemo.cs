/*
 * Moves this object back and forth along its local forward axis. Each leg lasts 0.6 s at 20 units
 * per second, about 12 units, after a 3 s pause.
 */
using UnityEngine;
using System.Collections;

public class MoveTargetDemo : MonoBehaviour {
	
	private Transform xform;
	private bool moveForward = true;
	private float speed = 20f;
	private float duration = 0.6f;
	private float delay = 3f;
	
	void Start () {
		xform = transform;
		StartCoroutine(MoveTarget()); 
	}
	
	IEnumerator MoveTarget() {
        yield return new WaitForSeconds(delay);
        float savedTime = Time.time; 
		while(Time.time-savedTime < duration) {
			if (moveForward) {
				xform.Translate(Vector3.forward * (Time.deltaTime*speed));
			}
			else {
				xform.Translate(-Vector3.forward * (Time.deltaTime*speed));	
			}		
			yield return null;
		}
		
		moveForward = !moveForward;
		// Restarting instead of looping gives each leg its own 3 s pause.
		StartCoroutine(MoveTarget());
	}
}
