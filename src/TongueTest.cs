/*
 * Grows a tube mesh out of this object when E is pressed. Start makes a child object with a mesh
 * filter and renderer, turns it 90 degrees about X and gives it the tongue material. Update starts
 * LaunchTongue, which rebuilds the mesh through CreateTongueShape at a length that rises one unit
 * per step, pausing launchSpeed seconds between steps and destroying the mesh it replaces.
 * CreateTongueShape puts one ring of vertices at each length step along local Y, joins neighbouring
 * rings with quads and closes both ends with caps.
 */
using UnityEngine;
using System.Collections;

public class TongueTest : MonoBehaviour
{
	/// <summary>
	/// CreateTongueShape writes these floors back into subDivRadius and subDivLength; at 2 radial
	/// divisions baseSteps is zero, so no cap triangles are made.
	/// </summary>
	private const int minRadDivs = 2;
	private const int minLengthDivs = 1;

	private GameObject tongue;
	Material tongueMat;
	Mesh mesh;
	MeshFilter meshFilter;
	MeshRenderer meshRenderer;

	public bool capEnds = false;

	public float launchSpeed = 0.1f;
	public float length = 6f;
	public float radius = 1f;

	public int subDivLength = 1;
	public int subDivRadius = 6;

	int numVertexRows;
	int numVertexColums;

	// Use this for initialization
	void Start ()
	{
		tongue = new GameObject("tongue", typeof(MeshFilter), typeof(MeshRenderer));
		tongue.transform.parent = transform;

		tongue.transform.localPosition = Vector3.zero;
		tongue.transform.localRotation = Quaternion.Euler(90, 0, 0);

		tongueMat = Resources.Load("Player/Materials/M_tongue") as Material;
		meshRenderer = tongue.GetComponent<MeshRenderer>();
		meshFilter = tongue.GetComponent<MeshFilter>();


		meshRenderer.material = tongueMat;
	}

	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.E))
		{
			StartCoroutine(LaunchTongue());
		}
	}

	IEnumerator LaunchTongue()
	{
		// The length goes 0, 1, 2, ... and the loop stops once the incremented value reaches
		// length, so with length 6 the meshes built have lengths 0 to 5.
		float currentLength = 0f;
		
		
		while (true) 
		{
			Debug.Log(tongue.transform.forward * currentLength);
			Destroy(mesh);
			mesh =	CreateTongueShape(tongue.transform.position, tongue.transform.position + tongue.transform.forward * currentLength);
			meshFilter.mesh = mesh;

			Debug.Log("SAD");

			currentLength++;

			if(currentLength >= length)
			{
				break;
			}


			yield return new WaitForSeconds(launchSpeed);
		}

		yield return true;

	}

	Mesh CreateTongueShape(Vector3 tongueStart, Vector3 tongueEnd)
	{
		tongue.transform.position = tongueStart;
		
		float mag = Vector3.Distance(tongueStart, tongueEnd);
		

		if (subDivLength < minLengthDivs)
			subDivLength = minLengthDivs;
		
		if (subDivRadius < minRadDivs)
			subDivRadius = minRadDivs;
	

		// The extra column repeats the first vertex at angle 0, so the seam can carry u = 1 while
		// column 0 keeps u = 0.
		numVertexColums = subDivRadius + 1;
		numVertexRows = subDivLength + 1;
		
		
		// With the defaults (6 radial and 1 length divisions): 7 columns by 2 rows give 14
		// vertices, 12 side triangles, 4 triangles per cap and (12 + 8) * 3 = 60 indices.
		int numVertices = numVertexColums  * numVertexRows;
		int numUVs = numVertices;
		int numTris = subDivRadius * subDivLength * 2;
		int baseSteps = subDivRadius - 2;
		// Index layout: the start cap (baseSteps * 3) comes first, then the side quads, then the
		// end cap at (baseSteps + numTris) * 3.
		int numIndices = (numTris + baseSteps * 2 ) * 3;

		// as we are not sharing our vertices to save effort assigning uvs and normals with normals
		// we need to distrubute the vertices along u
		
		Vector3[] Vertices = new Vector3[numVertices];
		Vector2[] UVs = new Vector2[numUVs];
		int[] Indices = new int[numIndices];

		
		float stepLen = mag/ subDivLength;
		float stepRad = (2 * Mathf.PI) / subDivRadius;
		float stepU = (1f / subDivRadius);
		
		float stepV =  (1f / subDivLength);

		for (int _row = 0; _row < numVertexRows; _row++)
		{
			for (int _col = 0; _col < numVertexColums; _col++)
			{
				float radStepMagnitude = _col * stepRad; 
				
				if(_col == (numVertexColums-1))
				{
					radStepMagnitude = 0;
				}
				
				// Each ring lies in local XZ at height _row * stepLen.
				Vertices[_row * numVertexColums + _col] = new Vector3(radius * Mathf.Cos(radStepMagnitude),_row * stepLen, radius * Mathf.Sin(radStepMagnitude));			
				
				
				UVs[_row * numVertexColums + _col] = new Vector2(_col * stepU, _row * stepV);

				
				if(_row != 0)
				{
					if(_col < (numVertexColums-1))
					{

						// Each quad between this row and the previous one takes 6 indices after
						// the start cap's block.
						int baseTri = baseSteps * 3 + (_row-1) * subDivRadius * 6 + _col * 6;
						
						Indices[baseTri+0] = _row * numVertexColums + _col;
						Indices[baseTri+1] = _row * numVertexColums + _col+1;
						Indices[baseTri+2] = (_row-1) * numVertexColums + _col;
						
						
						Indices[baseTri+3] = (_row-1) * numVertexColums + _col;
						Indices[baseTri+4] = _row * numVertexColums + _col+1;
						Indices[baseTri+5] = (_row-1) * numVertexColums + _col+1;

					}
				}
			}
		}




		// The caps are filled by walking inward from both sides of the ring, alternating sides.
		// For 6 divisions the start cap gets (5,0,1), (5,1,2), (4,5,2) and (4,2,3), which covers
		// ring vertices 0 to 5 with 4 triangles.
		bool sw = true;
		int stepL = 0;
		int stepR = 0;
		int stepCenter = 0;
		
		// This is the first vertex of the last row, so the end cap reuses the same pattern offset
		// onto that ring.
		int vertCenter = numVertices - numVertexColums;
		
		for(int step = 0; step < baseSteps ; step++)
		{
			int p1BaseTri 	 = step * 3;
			int p2BaseTri 	 = (baseSteps + numTris) * 3 + step * 3;
			
			if(step == 0)
			{
				stepCenter = 0;
				stepL = 1;
				stepR = numVertexColums-2;
				
				
				sw = true;
			}
			else
			{
				if (sw)
				{
					stepCenter = stepR;
					stepR--;
				}
				else
				{
					stepCenter = stepL;
					stepL++;
				}			
			}
			
			sw = !sw;
			
			Indices[p1BaseTri + 0] = stepR;
			Indices[p1BaseTri + 1] = stepCenter;			
			Indices[p1BaseTri + 2] = stepL;	
			

			// The winding order is reversed from the start cap so the two caps face opposite ways.
			Indices[p2BaseTri + 0] = vertCenter + stepL;
			Indices[p2BaseTri + 1] = vertCenter + stepCenter;			
			Indices[p2BaseTri + 2] = vertCenter + stepR;
		}
	

		
		Mesh _mesh = new Mesh();
		
		_mesh.vertices = Vertices;
		_mesh.triangles = Indices;
		_mesh.uv = UVs;
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();


		return _mesh;
	}
}
