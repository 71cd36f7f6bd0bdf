/*
 * Replaces a mesh's triangles by ear clipping the polygon formed by its vertices in array order,
 * using only their x and y. A working copy of the points is paired with their original indices, so
 * triangles refer to the mesh's vertex array after clipped points are dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public static class MeshExt
{
    public static void Triangulate(this Mesh self)
    {
        var points2D = new List<Vector3>(self.vertices);
        var points2DIndex = new List<int>();
        var triangles = new List<int>();

        for (int i = 0; i < points2D.Count; i++)
            points2DIndex.Add(i);

        int security = 0;
        int vi = 0;

        for (; points2D.Count >= 3; vi++) {
            security++;
            // After 10000 passes the loop stops and the mesh keeps the triangles found so far.
            if (security > 10000) {
                Debug.LogError("Infinite loop detected.");
                break;
            }

            if (vi >= points2D.Count) vi = 0;
            
            var i0 = vi;
            var i1 = (vi + 1) % points2D.Count;
            var i2 = (vi + 2) % points2D.Count;
            
            var angle0 = Mathf.Atan2(points2D[i1].y - points2D[i0].y, points2D[i1].x - points2D[i0].x);
            var angle2 = Mathf.Atan2(points2D[i2].y - points2D[i1].y, points2D[i2].x - points2D[i1].x);
            
            // Corners with a positive change of direction are skipped; for the square
            // (0,0),(0,1),(1,1),(1,0) the first corner turns from π/2 to 0, giving −π/2, so it is
            // clipped.
            if (MathExt.WrapPI(angle2 - angle0) > 0) {
                continue;
            }
            
            var isEar = true;
            for (var j = 0; j < points2D.Count; ++j) {
                if (j != i0 && j != i1 && j != i2 && MathExt.IsPointInsideTriangle(points2D[j], points2D[i0], points2D[i1], points2D[i2])) {
                    isEar = false;
                    break;
                }
            }
            if (!isEar) {
                continue;
            }

            // Add triangle
            triangles.Add(points2DIndex[i0]);
            triangles.Add(points2DIndex[i1]);
            triangles.Add(points2DIndex[i2]);

            points2D.RemoveAt(i1);
            points2DIndex.RemoveAt(i1);

            // Stepping back keeps i0 in place so its new neighbours are tried next.
            vi--;
        }

        self.triangles = triangles.ToArray();
    }
}
