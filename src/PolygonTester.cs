/*
 * At start, builds a flat mesh from a fixed twelve-point outline triangulated by Triangulator. It
 * attaches the mesh to this object through a newly added MeshRenderer and MeshFilter.
 */
using UnityEngine;

public class PolygonTester : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		Vector2[] polyPoints = new Vector2[] {
			new Vector2(0, 0),
			new Vector2(0, 50),
			new Vector2(50, 50),
			new Vector2(50, 100),
			new Vector2(0, 100),
			new Vector2(0, 150),
			new Vector2(150, 150),
			new Vector2(150, 100),
			new Vector2(100, 100),
			new Vector2(100, 50),
			new Vector2(150, 50),
			new Vector2(150, 0),
		};


		Triangulator tri = new Triangulator(polyPoints);

		int[] indices = tri.Triangulate();

		// Create the Vector3 vertices
		Vector3[] vertices = new Vector3[polyPoints.Length];
		for (int i = 0; i < vertices.Length; i++) {
			// Keeping the same order lets the indices from Triangulate address these vertices
			// directly, all lying in the z = 0 plane.
			vertices[i] = new Vector3(polyPoints[i].x, polyPoints[i].y, 0);
		}

		// Create the mesh
		Mesh msh = new Mesh();
		msh.vertices = vertices;
		// Vertices are assigned first because Unity checks triangle indices against the current
		// vertex count.
		msh.triangles = indices;
		msh.RecalculateNormals();
		msh.RecalculateBounds();

		// Set up game object with mesh;
		gameObject.AddComponent(typeof(MeshRenderer));
		MeshFilter filter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
		filter.mesh = msh;
	}
}
