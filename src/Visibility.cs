/*
 * Turns the camera yaw into four static flags, one per world direction, each true when that
 * direction lies within maxAngle degrees of the view. Story polls these flags.
 */
using UnityEngine;

public static class Visibility
{
    // visibility
    public static bool north;
    public static bool east;
    public static bool south;
    public static bool west;

    static float playerRotation;

    static float maxAngle = 120;

    public static void SetPlayerRotation(float rot)
    {
        playerRotation = rot;

        CheckVisibility(Vector3.forward,    out north);
        CheckVisibility(Vector3.right,      out east);
        CheckVisibility(Vector3.back,       out south);
        CheckVisibility(Vector3.left,       out west);
    }

    static void CheckVisibility(Vector3 viewDir, out bool result)
    {
        // Atan2(x, z) gives the direction's yaw: forward 0, right 90, back 180, left -90. At yaw 0
        // with maxAngle 120, south (delta 180) is the only direction not visible.
        result = Mathf.Abs(Mathf.DeltaAngle(playerRotation, Mathf.Atan2(viewDir.x, viewDir.z) * Mathf.Rad2Deg)) <= maxAngle;
    }
}
