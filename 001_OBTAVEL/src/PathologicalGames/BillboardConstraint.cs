using UnityEngine;
// ReSharper disable once CheckNamespace
namespace PathologicalGames
{
	/// <summary>
	/// A mono-behaviour that displays an object so it faces the player/current camera.
	/// </summary>
	/// <remarks>
	/// This extends <see cref="LookAtBaseClass"/>. 
	/// <i>Adding this constraint as a component will automatically add a <see cref="TransformController"/>.</i>
	/// Note that the constraint uses the object's "main" camera.  This is the first camera 
	/// it finds that has it's layer set to the same layer as the constrained object and 
	/// the camera is active.
	/// </remarks>
	/// <version>1.0.0</version>
	[AddComponentMenu("Path-o-logical/UnityConstraints/Constraint - Billboard")]
	public class BillboardConstraint : LookAtBaseClass
	{ 
		/// <summary>
		/// If "<i>True</i>", the object will be allowed to roll at will.  
		/// </summary>
		public bool vertical = true;
		
		// Constraint behaviours are basically mono behaviours, so we can 
		// attach them to objects in the scenes.
		protected override void Awake ()
		{
			// Always call your super's methods when overriding an inherited method!
			base.Awake();
			
			// Find our "main" camera by find the first camera that has the same layer as
			// this object and is enabled.
			Camera[] cameras = FindObjectsOfType( typeof(Camera) ) as Camera[] ;
			// The first camera whose culling mask renders this object's layer becomes the target.
			// The search order is not defined, so with several such cameras the pick is arbitrary.
			foreach(Camera cam in cameras)
			{
				// For example, layer 5 tests mask bit 32.
				if ( ( cam.cullingMask & ( 1 << gameObject.layer ) ) > 0 )
				{
					// Set the target to face.
					target = cam.transform;
					break;
				}
			}
		}

		// Solve the constraint
		// Note: our basic LookAt constraint code is all done in the base class.  To 
		// make a different constraint, we can simply override this method to do something 
		// different.
		protected override void OnConstraintUpdate() 
		{
			// A point one unit along the camera's back direction. The object turns parallel to the
			// view plane rather than aiming at the camera's position, so all billboards share one
			// facing.
			Vector3 targetPosition = transform.position + (target.rotation * Vector3.back);
			// Default rotation if object isn't basically on an axis is to the object's up axis.
			Vector3 targetRotationUp = Vector3.up;
			// When vertical is true, the object also rolls with the camera's up axis. When false,
			// the direction is flattened to turn only around world up. If the camera looks
			// straight up or down, the flattened direction is zero and LookRotation gets no
			// heading.
			if ( vertical )
			{
				// If we're not limiting any axes then follow the camera up.
				targetRotationUp = target.rotation * Vector3.up;
			}
			else
			{
				// Else we're limiting the vertical axes - so position is toward the horizontal (XZ) plane.
				targetPosition.y = transform.position.y;
			}
			// Place the object
			Vector3 towardTarget = targetPosition - transform.position;
			// Rotate the object
			Quaternion constrRotation = Quaternion.LookRotation(towardTarget, targetRotationUp);

			// The rotation is converted to the user space by GetUserLookRotation() in the base class.
			transform.rotation = GetUserLookRotation(constrRotation);
		}
	}
}
