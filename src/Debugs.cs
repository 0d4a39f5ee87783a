/*
 * Draws a debug arrow made of three scene-view lines: a shaft from a point along a vector, and two
 * head strokes.
 */
using UnityEngine;
public static class Debugs {

    public static void DebugArrow(Vector3 from, Vector3 v, float tipLengthFactor, Color color)
    {
        float vMagnitude = v.magnitude;
        // Vectors this short draw nothing.
        if (vMagnitude <= Maths.GreaterEpsilon)
        {
            return;
        }

        Vector3 to = from + v;
        Debug.DrawLine(from, to, color);

        // Each head stroke points back at 45 degrees to one side of the shaft and is
        // √2·|v|·tipLengthFactor long. With |v| = 5 and a factor of 0.2, that is about 1.41.
        Vector3 tipPoint = Quaternion.LookRotation(v) * new Vector3(-vMagnitude, 0f, -vMagnitude) * tipLengthFactor;
        Debug.DrawLine(to, to + tipPoint, color);

        Vector3 tipPoint2 = Quaternion.LookRotation(v) * new Vector3(vMagnitude, 0f, -vMagnitude) * tipLengthFactor;
        Debug.DrawLine(to, to + tipPoint2, color);
    }
}
