using UnityEngine;
using System.Collections;

namespace PathologicalGames
{
	// Base class for constraints - designed to not require Update, so that they can be flexibly included in other scripts
	// without introducing unnecessary MonoBehaviour methods, etc.
	[ExecuteInEditMode]
	[AddComponentMenu("")]
	public class ConstraintFrameworkBaseClass : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
			InitConstraint();
		}
		
		protected virtual void OnDisable()
		{
			// Stopping by name only halts coroutines started by name, which is why InitConstraint
			// starts it with a string.
			StopCoroutine("Constrain");
		}
		
		protected virtual void InitConstraint()
		{
			StartCoroutine("Constrain");
		}
		
		protected virtual IEnumerator Constrain()
		{
			// Runs once per frame for as long as the component stays enabled.
			while(true)
			{
				OnConstraintUpdate();
				yield return null;
			}
		}
		
		protected virtual void OnConstraintUpdate()
		{
		}
	}
	
	[AddComponentMenu("Examplesoft/UnityConstraints/Constraint - Turntable")]
	public class TurntableConstraint : ConstraintFrameworkBaseClass
	{
		public bool randomStart = false;
		public float speed = 1f;
		
		protected override void OnEnable()
		{
			base.OnEnable();
			// With ExecuteInEditMode this also runs in the editor, so the random offset is limited
			// to play mode.
			if(Application.isPlaying && randomStart)
			{
				transform.Rotate(0, Random.value * 360, 0);
			}
		}
		
		protected override void OnConstraintUpdate()
		{
			// Turns by speed degrees per frame, so the spin rate follows the frame rate.
			transform.Rotate(0, speed, 0);
		}
	}
}
