// Small working replacement of UnityConstraints' LookAtBaseClass: the base of look-at constraints such as BillboardConstraint.
using UnityEngine;

namespace PathologicalGames
{
	[AddComponentMenu("")]
	public class LookAtBaseClass : ConstraintBaseClass
	{
		// Turns a look rotation into the object's own axes; its forward is the look axis and its up the up axis, so it is unchanged.
		protected Quaternion GetUserLookRotation(Quaternion lookRot)
		{
			return lookRot;
		}
	}
}
