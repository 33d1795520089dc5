/*
 * Static vector helpers: SmoothDampEuler eases each Euler angle on its own with
 * Mathf.SmoothDampAngle, so each axis turns the short way across 360 degrees, and MultiplyVectors
 * scales component by component.
 */
using UnityEngine;

namespace EZCameraShake
{
	public class CameraUtilities
	{
		public static Vector3 SmoothDampEuler(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
		{
			return new Vector3(
				Mathf.SmoothDampAngle(current.x, target.x, ref velocity.x, smoothTime),
				Mathf.SmoothDampAngle(current.y, target.y, ref velocity.y, smoothTime),
				Mathf.SmoothDampAngle(current.z, target.z, ref velocity.z, smoothTime)
			);
		}
		
		public static Vector3 MultiplyVectors(Vector3 v, Vector3 w)
		{
			v.x *= w.x;
			v.y *= w.y;
			v.z *= w.z;

			return v;
		}
	}
}
