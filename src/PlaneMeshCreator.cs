using UnityEngine;

public class PlaneMeshCreator {

	/// <summary>
	/// Builds a flat square on the XZ plane, one unit wide from -0.5 to 0.5, with
	/// normals facing up. vertsPerSide must be at least 2, or no triangles are made.
	/// </summary>
	public static Mesh Create(int vertsPerSide) {
		Vector3[] vertices = new Vector3[vertsPerSide * vertsPerSide];
		Vector2[] uvs = new Vector2[vertices.Length];
		Vector3[] normals = new Vector3[vertices.Length];
		int[] triangles = new int[(vertsPerSide - 1) * (vertsPerSide - 1) * 6]; // planes are defined by triangles, 3 vertices for each triangle.
		int vertIndex;
		Vector3 pos = new Vector3(-0.5f, 0, -0.5f);
		// With 4 verts the step is 1/3, so the far edge sits at 0.5 and UVs reach 1.
		float vertSpace = 1/(float)(vertsPerSide - 1);
		for (int z = 0; z < vertsPerSide; z++) {
			for (int x = 0; x < vertsPerSide; x++) {
				vertIndex = z*vertsPerSide + x;
				vertices[vertIndex] = new Vector3(x * vertSpace, 0, z * vertSpace) + pos;
				normals[vertIndex] = Vector3.up;
				uvs[vertIndex] = new Vector2(x * vertSpace, z * vertSpace);
			}
		}
		
		int triId = 0;
		for (int z = 0; z < vertsPerSide-1; z++) {
			for (int x = 0; x < vertsPerSide-1; x++) {
				vertIndex = z*vertsPerSide + x;
				// Each grid cell is split into two triangles that share the vertIndex to
				// vertIndex+vertsPerSide+1 diagonal. The winding makes them face up.
				triangles[triId++] = vertIndex;
				triangles[triId++] = vertIndex + vertsPerSide;
				triangles[triId++] = vertIndex + vertsPerSide + 1;
				
				triangles[triId++] = vertIndex;
				triangles[triId++] = vertIndex + vertsPerSide + 1;
				triangles[triId++] = vertIndex + 1;
			}
		}
		
		Mesh m = new Mesh();
		m.name = "GeneratedPlane"+vertsPerSide+"x"+vertsPerSide;
		m.vertices = vertices;
		m.triangles = triangles;
		m.normals = normals;
		m.uv = uvs;
		m.RecalculateBounds();
		return m;
	}
}
