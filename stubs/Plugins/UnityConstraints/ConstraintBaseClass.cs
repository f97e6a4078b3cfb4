// Small working replacement of UnityConstraints' ConstraintBaseClass (on the tree's ConstraintFrameworkBaseClass): the target a constraint
// follows; without a target the constraint does nothing, as in the library's default no-target mode.
using System.Collections;
using UnityEngine;

namespace PathologicalGames
{
	[AddComponentMenu("")]
	public class ConstraintBaseClass : ConstraintFrameworkBaseClass
	{
		public Transform target;

		protected override IEnumerator Constrain()
		{
			while (true)
			{
				if (target != null)
					OnConstraintUpdate();
				yield return null;
			}
		}
	}
}
