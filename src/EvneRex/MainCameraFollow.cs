/*
 * Slides the camera along x toward the target plus xOffset during physics steps, keeping its own y
 * and z, and moves it only while the target's x is strictly between 8.2 and 177.
 */
using UnityEngine;

namespace EvneRex
{
	public class MainCameraFollow : MonoBehaviour
	{
		public float yOffset;
		public float xOffset;
		public Transform target;

		public Camera cam;
		public float smoothTime = 0.05f;
		/// <summary>
		/// Passed by ref so SmoothDamp carries speed from one step to the next.
		/// </summary>
		Vector3 cameraVelocity = Vector3.zero;

		[SerializeField]
		void Awake() {
			// Replaces any Inspector value with this object's own Camera.
			cam = this.transform.GetComponent<Camera>();
		}

		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}

		void FixedUpdate () {
				if (target.position.x > 8.2f) {
				if (target.position.x < 177f) {

					Vector3 targetPosition = new Vector3(target.position.x + xOffset, transform.position.y, transform.position.z);
					transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref cameraVelocity, smoothTime);
				}
			}

		}
	}
}
