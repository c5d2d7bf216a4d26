using UnityEngine;

// The project's deformable ground tile: the working copies of its mesh vertices and normals, and the vertices on its
// seams (kept to recompute the normals across neighbouring tiles).
public partial class MeshController
{
    private Vector3[] vertices;
    private Vector3[] normals;
    private Vector3[] Seamsvertices;
}
