/*
 * Each frame, the camera's position and rotation follow a curve through transforms A, B and C,
 * driven by the horizontal mouse position. The vertical mouse position tilts the camera up or
 * down. The yaw is passed to Visibility before the tilt is applied.
 */
using UnityEngine;

public class CamMovement : MonoBehaviour
{
    /// <summary>
    /// A, B and C feed nested Lerps, which form a quadratic Bezier curve with B as the control
    /// point. At x = 0.5 the position is 0.25A + 0.5B + 0.25C.
    /// </summary>
    public Transform A;
    public Transform B;
    public Transform C;

    void Start()
    {
        
    }

    void Update()
    {
        Vector2 normalizedMousePos = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);

        // Scaling by 1.4 and subtracting 0.2 maps the middle 5/7 of the screen onto 0..1. A mouse
        // x of 1/7 gives 0, and 6/7 gives 1.
        normalizedMousePos.x *= 1.4f;
        normalizedMousePos.x -= 0.2f;

        normalizedMousePos.y *= 1.4f;
        normalizedMousePos.y -= 0.2f;

        normalizedMousePos.x = Mathf.Clamp01(normalizedMousePos.x);

        // Position
        transform.position =
            Vector3.Lerp(
                Vector3.Lerp(A.position, B.position, normalizedMousePos.x),
                Vector3.Lerp(B.position, C.position, normalizedMousePos.x),
                normalizedMousePos.x);

        // Rotation
        transform.rotation =
            Quaternion.Lerp(
                Quaternion.Lerp(A.rotation, B.rotation, normalizedMousePos.x),
                Quaternion.Lerp(B.rotation, C.rotation, normalizedMousePos.x),
                normalizedMousePos.x);

        // This reports the yaw before the vertical tilt below is applied.
        Visibility.SetPlayerRotation(transform.localEulerAngles.y);

        // Vertical
        transform.Rotate(transform.right, Mathf.Lerp(20, -20, normalizedMousePos.y), Space.World);
    }
}
