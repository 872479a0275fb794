// Part of the stand-in for the Unity engine: Camera, projection maths only.
using System;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (GameObject o in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = o.GetComponent<Camera>();
					if (c != null && c.enabled) { return c; }
				}
				return null;
			}
		}

		float halfHeight(float distance) { return distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); }
		float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		/// <summary>A screen point (pixels, z = distance in front of the camera) in world space.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float h = halfHeight(position.z);
			var local = new Vector3((position.x / Screen.width * 2f - 1f) * h * aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = halfHeight(local.z);
			if (h == 0f) { return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z); }
			return new Vector3((local.x / (h * aspect) + 1f) / 2f * Screen.width, (local.y / h + 1f) / 2f * Screen.height, local.z);
		}
		/// <summary>A world point in viewport space: (0,0) bottom left to (1,1) top right, z its distance.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 p = WorldToScreenPoint(position);
			return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		}
	}
}
