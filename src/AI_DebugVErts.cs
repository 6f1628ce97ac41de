/*
 * For every vertex of this object's mesh, draws a 10-unit debug line in that vertex's colour,
 * taking the vertex into world space by rotation and position only, so scale is not applied.
 */
using UnityEngine;

public class AI_DebugVErts : MonoBehaviour 
{	
	void Start() 
	{	
	}

	void Update()
	{
	}

	void GetTrackVertInfo()
	{
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		if(mesh)
		{
			Color[] colours = mesh.colors;
			Vector3[] vertices = mesh.vertices;
			// The loop runs over the colour array, so the mesh needs at least as many vertices as
			// colours.
			for(int i = 0; i < colours.Length;++i)
			{
				Vector3 vertPos = vertices[i];
				Vector3 posTo = vertPos + new Vector3(0.0f, 10.0f, 0.0f);
				posTo = transform.rotation * posTo;
				posTo += transform.position;

				Vector3 posFrom = vertPos;
				posFrom = transform.rotation * posFrom;
				posFrom += transform.position;

				Debug.DrawLine(posFrom, posTo, colours[i]);
			}
		}
	}
}
