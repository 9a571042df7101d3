// Stand-in for the outside Triangulator script (no registry serves it): ear-clipping triangulation of a simple polygon.
using UnityEngine;
using System.Collections.Generic;

public class Triangulator
{
    private readonly Vector2[] points;

    public Triangulator(Vector2[] points)
    {
        this.points = points ?? new Vector2[0];
    }

    // Indices into the points array, three per triangle, all counter-clockwise
    public int[] Triangulate()
    {
        int n = points.Length;
        var result = new List<int>();
        if (n < 3)
            return result.ToArray();

        // Winding sign: +1 for counter-clockwise input, -1 for clockwise
        double area = 0;
        for (int i = 0; i < n; i++)
        {
            Vector2 a = points[i], b = points[(i + 1) % n];
            area += (double)a.x * b.y - (double)b.x * a.y;
        }
        double sign = area < 0 ? -1 : 1;

        var left = new List<int>();
        for (int i = 0; i < n; i++)
            left.Add(i);

        while (left.Count > 3)
        {
            int m = left.Count;
            int ear = -1;
            for (int i = 0; i < m && ear < 0; i++)
                if (IsEar(left, i, sign))
                    ear = i;
            // Degenerate input: clip a non-reflex corner (or any) so it still ends
            for (int i = 0; i < m && ear < 0; i++)
                if (Corner(left, i) * sign >= 0)
                    ear = i;
            if (ear < 0)
                ear = 0;
            AddTriangle(result, left[(ear + m - 1) % m], left[ear], left[(ear + 1) % m], sign);
            left.RemoveAt(ear);
        }
        AddTriangle(result, left[0], left[1], left[2], sign);
        return result.ToArray();
    }

    private void AddTriangle(List<int> result, int a, int b, int c, double sign)
    {
        result.Add(a);
        if (sign > 0)
        {
            result.Add(b);
            result.Add(c);
        }
        else
        {
            result.Add(c);
            result.Add(b);
        }
    }

    // Cross product of the corner at left[i] (positive = left turn)
    private double Corner(List<int> left, int i)
    {
        int m = left.Count;
        return Cross(points[left[(i + m - 1) % m]], points[left[i]], points[left[(i + 1) % m]]);
    }

    private bool IsEar(List<int> left, int i, double sign)
    {
        if (Corner(left, i) * sign <= 0)
            return false;
        int m = left.Count;
        int ia = left[(i + m - 1) % m], ib = left[i], ic = left[(i + 1) % m];
        Vector2 a = points[ia], b = points[ib], c = points[ic];
        foreach (int j in left)
        {
            if (j == ia || j == ib || j == ic)
                continue;
            Vector2 p = points[j];
            // Inside or on the edge of triangle a-b-c
            if (Cross(a, b, p) * sign >= 0 && Cross(b, c, p) * sign >= 0 && Cross(c, a, p) * sign >= 0)
                return false;
        }
        return true;
    }

    private static double Cross(Vector2 o, Vector2 a, Vector2 b)
    {
        return ((double)a.x - o.x) * ((double)b.y - o.y) - ((double)a.y - o.y) * ((double)b.x - o.x);
    }
}
