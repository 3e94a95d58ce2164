/*
 * Shifts this object along x in step with the main camera, scaled by parallaxSpeed.
 */
using UnityEngine;

public class Parallax : MonoBehaviour {
  [SerializeField] float parallaxSpeed;
  Transform cameraTransform;
  float lastCameraX;

  void Start() {
    cameraTransform = Camera.main.transform;
    lastCameraX = cameraTransform.position.x;
  }

  // Update is called once per frame
  void Update() {
    float deltaX = cameraTransform.position.x - lastCameraX;
    // With parallaxSpeed 0.5, a camera step of 2 units moves this object 1 unit. A speed of 1
    // keeps it locked to the camera, and 0 leaves it still.
    transform.position += Vector3.right * (deltaX * parallaxSpeed);
    lastCameraX = cameraTransform.position.x;
  }
}
