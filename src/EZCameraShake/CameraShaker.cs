/*
 * Shakes the camera it sits on. ShakeOnce starts a shake that fades in, then out; each frame the
 * live shakes add up to an offset that moves and turns the camera, and once every shake is over
 * the camera is back where it rests.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
	public class CameraShaker : MonoBehaviour
	{
		public static CameraShaker Instance;

		// How far a shake of magnitude 1 moves (units) and turns (degrees) the camera on each axis.
		public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
		public Vector3 DefaultRotInfluence = new Vector3(1, 1, 1);

		Vector3 restPosition;
		List<Shake> shakes = new List<Shake>();

		class Shake
		{
			public float magnitude, roughness, fadeInTime, fadeOutTime, fade, tick;
			public CameraShakeState state = CameraShakeState.FadingIn;
		}

		void Awake()
		{
			Instance = this;
			restPosition = transform.localPosition;
		}

		public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
		{
			shakes.Add(new Shake { magnitude = magnitude, roughness = roughness, fadeInTime = fadeInTime, fadeOutTime = fadeOutTime });
		}

		void Update()
		{
			Vector3 offset = Vector3.zero;
			for (int i = shakes.Count - 1; i >= 0; i--)
			{
				Shake shake = shakes[i];
				if (shake.state == CameraShakeState.FadingIn)
				{
					shake.fade += Time.deltaTime / shake.fadeInTime;
					if (shake.fade >= 1)
					{
						shake.fade = 1;
						shake.state = CameraShakeState.FadingOut;
					}
				}
				else
				{
					shake.fade -= Time.deltaTime / shake.fadeOutTime;
					if (shake.fade <= 0)
					{
						shakes.RemoveAt(i);
						continue;
					}
				}

				// Roughness sets how fast the wobble swings; each axis swings at its own pace.
				shake.tick += Time.deltaTime * shake.roughness * 10;
				offset += new Vector3(Mathf.Sin(shake.tick), Mathf.Sin(shake.tick * 1.3f + 1), Mathf.Sin(shake.tick * 0.7f + 2))
					* shake.magnitude * shake.fade;
			}

			transform.localPosition = restPosition + CameraUtilities.MultiplyVectors(offset, DefaultPosInfluence);
			transform.localRotation = Quaternion.Euler(CameraUtilities.MultiplyVectors(offset, DefaultRotInfluence));
		}
	}
}
