using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// True when the square magnitude of the difference is below precision.
    /// </summary>
    public static bool AlmostEquals(this Vector3 a, Vector3 b, float precision)
    {
        return (a - b).sqrMagnitude < precision;
    }
}
