using UnityEngine;

public class SphereMirror : MonoBehaviour {

	void Start () {
		Vector2[] uvs     = transform.GetComponent<MeshFilter>().mesh.uv;    // get uv section from Mesh Filter
		
		for(int i=0; i<uvs.Length; i++)
		{
			// Mirrors the texture horizontally: u becomes 1 - u, so 0.25 maps to 0.75 while v is
			// unchanged.
			uvs[i] = new Vector2 (1f - uvs[i].x, uvs[i].y);                       // new uv section
		}
		
		transform.GetComponent<MeshFilter>().mesh.uv = uvs;                                 // set uv to Mesh Filter
	}
	
	void Update () {
		
	}
}
