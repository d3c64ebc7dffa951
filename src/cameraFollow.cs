/*
 * Keeps the camera at a fixed offset from the target and eases toward that spot each physics step
 * while looking at the target; slideCamera swings the offset around.
 */
using UnityEngine;

public class cameraFollow : MonoBehaviour
{
    //if we need camera to follow the player
    public Transform target;
    public float smoothing;
    Vector3 offset;

    // Use this for initialization
    void Start()
    {
        // The offset is taken once from the scene placement, so the starting camera position sets
        // the follow distance.
        offset = transform.position - target.position;
    }

    void FixedUpdate()
    {
        Vector3 targetCamPos = target.position + offset;
        // The factor is clamped to 0–1, so smoothing 5 with a 0.02 s step moves the camera 10% of
        // the remaining gap per step.
        transform.position = Vector3.Lerp(transform.position, targetCamPos, smoothing * Time.deltaTime);
        transform.LookAt(target);
    }
    public void slideCamera(bool left)
    {
        if (left)
        {
            // Turns the offset 90 degrees about the vertical axis, so the camera orbits the target
            // at the same distance.
            offset = Quaternion.Euler(0, 90, 0) * offset;
        }

        else
        {
            offset = Quaternion.Euler(0, -90, 0) * offset;
        }
    }
}
