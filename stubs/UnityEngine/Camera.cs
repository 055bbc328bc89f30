// Part of the plain stand-in of the engine: the perspective camera and its screen and viewport mappings.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A perspective camera at its transform's position looking along +z (its rotation is ignored), with a
	/// vertical field of view and the screen's aspect.
	/// </summary>
	public class Camera : Behaviour
	{
		public float depth;
		public float fieldOfView = 60f;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.sceneObjects.ToArray())
				{
					if (!go || !go.activeInHierarchy || go.tag != "MainCamera") continue;
					foreach (Camera cam in go.GetComponents<Camera>())
					{
						if (cam.enabled) return cam;
					}
				}
				return null;
			}
		}

		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		/// <summary>Half the view's height at one unit in front.</summary>
		float HalfHeight { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		/// <summary>(0,0) bottom left, (1,1) top right; z is the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight * position.z, w = h * aspect;
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (position.x * 2 - 1) * w, eye.y + (position.y * 2 - 1) * h, eye.z + position.z);
		}

		internal Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float d = position.z - eye.z;
			float h = HalfHeight * d, w = h * aspect;
			return new Vector3(((position.x - eye.x) / w + 1) / 2, ((position.y - eye.y) / h + 1) / 2, d);
		}

		/// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		internal Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		/// <summary>From the camera's position through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 eye = transform.position;
			Vector3 through = ScreenToWorldPoint(new Vector3(position.x, position.y, 1));
			return new Ray(eye, through - eye);
		}
	}
}
