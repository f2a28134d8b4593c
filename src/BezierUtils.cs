using UnityEngine;

public class BezierUtils
{
    /// <summary>
    /// Calculates the quadratic bezier point.
    /// </summary>
    /// <returns>The quadratic bezier point.</returns>
    /// <param name="t">The curve parameter from 0 to 1.</param>
    /// <param name="p0">P0.</param>
    /// <param name="p1">P1.</param>
    /// <param name="p2">P2.</param>
    public static Vector3 CalculateQuadraticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        // Quadratic form (1-t)²p0 + 2(1-t)t·p1 + t²p2; at t = 0.5 that is 0.25p0 + 0.5p1 + 0.25p2.
        float u = 1 - t;
        float tt = t * t;

        Vector3 p = u * u * p0;
        p += 2 * u * t * p1;
        p += tt * p2;

        return p;
    }

    public static Vector3[] GetBeizerList(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint, int segmentNum)
    {
        Vector3[] path = new Vector3[segmentNum];
        // Starting at i = 1 leaves out the start point and ends exactly on endPoint; segmentNum 4
        // gives t = 0.25, 0.5, 0.75, 1.
        for (int i = 1; i <= segmentNum; i++)
        {
            path[i - 1] = CalculateQuadraticBezierPoint(i / (float)segmentNum, startPoint, controlPoint, endPoint);
        }

        return path;
    }
}
