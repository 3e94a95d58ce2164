/*
 * Eases the camera toward a followed transform in each LateUpdate, then clamps the view inside the
 * current LevelBounds and fixes its z. The target and bounds are set from outside through
 * setTarget and setLevelBounds. teleportCamToTarget snaps to the target instead of easing. The
 * object persists across scene loads, so it keeps the old target and bounds until they are set
 * again.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
    [SerializeField] float followSpeed = 1f;
    [SerializeField] float cameraZLock = -10f;
    Transform target;
    LevelBounds currentBounds;
    Camera cameraInstance;

    private void Awake() {
        cameraInstance = GetComponent<Camera>();
        DontDestroyOnLoad(gameObject);
    }

    public void setTarget(Transform target) {
        this.target = target;
    }

    public void teleportCamToTarget() {
        if (target) {
            transform.position = target.position;
            clampCameraPosition();
        }
    }

    private void LateUpdate() {
        if (target) {
            // The lerp factor is deltaTime times followSpeed. At 60 fps with followSpeed 1, the
            // camera covers about 1/60 of the remaining gap each frame. Assigning a Vector2 sets z
            // to 0, and clampCameraPosition puts it back.
            transform.position = Vector2.Lerp(transform.position, target.position, Time.deltaTime * followSpeed);
            clampCameraPosition();
        }
    }

    void clampCameraPosition() {
        if (currentBounds != null) {
            // Clamp position using camera size and screen aspect ratio
            float trueSize = cameraInstance.orthographicSize * 2f;
            // orthographicSize is half the view's height; the width scales with screen aspect.
            // orthographicSize 5 on a 16:9 screen gives a view 10 high and 10*16/9 ≈ 17.8 wide.
            float aspectSize = trueSize * Screen.width / Screen.height;
            
            // Each axis pushes a view edge back inside the bounds. With xMin 0 and a view width of
            // 17.8, a camera at x 5 moves to x 8.9. If the view is wider than the bounds, only the
            // left check applies.
            if (transform.position.x - aspectSize / 2f < currentBounds.xMin) {
                transform.position = new Vector2(currentBounds.xMin + aspectSize / 2f, transform.position.y);
            }
            else if (transform.position.x + aspectSize / 2f > currentBounds.xMax) {
                transform.position = new Vector2(currentBounds.xMax - aspectSize / 2f, transform.position.y);
            }

            if (transform.position.y - trueSize / 2f < currentBounds.yMin) {
                transform.position = new Vector2(transform.position.x, currentBounds.yMin + trueSize / 2f);
            }
            else if (transform.position.y + trueSize / 2f > currentBounds.yMax) {
                transform.position = new Vector2(transform.position.x, currentBounds.yMax - trueSize / 2f);
            }
        }
        
        // This runs even without bounds, because the earlier Vector2 assignments zero z.
        transform.position = new Vector3(transform.position.x, transform.position.y, cameraZLock);
    }

    public void setLevelBackgroundColor(Color backgroundColor) {
        cameraInstance.backgroundColor = backgroundColor;
    }

    public void setLevelBounds(LevelBounds levelBounds) {
        currentBounds = levelBounds;
    }
}
