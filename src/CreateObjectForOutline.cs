/*
 * Builds an outline around a model by copying its meshes into a child shell, pushing every copied
 * vertex outward along a normal blended from all vertices at the same spot, and painting the
 * copies in a flat outline colour. create does all the work in one call: it gathers the direct
 * children, clones the ones with meshes together with their descendants, inflates and recolours
 * each copy, then moves every copy under a single object named OUTLINE_OBJ_NAME. The static
 * helpers only collect children or copy mesh data.
 */
using UnityEngine;
using System.Collections.Generic;

//This class is used to create outline objects. It creates a clone of the gameobject passed in and then it puts the outline materials onto the clones, effectively creating an outline.
public class CreateObjectForOutline : MonoBehaviour {
	
	/// <summary>
	/// Every copy that carries a mesh to inflate and recolour, filled by create from the root copy
	/// and all cloned children.
	/// </summary>
	private List<GameObject> goWithMfs = new List<GameObject>();
	
	public static string OUTLINE_OBJ_NAME = "outline_obj";
	/// <summary>
	/// Shared by all instances; the double-sided path reuses its RGB with alpha 0.3.
	/// </summary>
	public static Color outlineColor = new Color(1,0.686f,0,1);
	public bool doubleSidedOutline = false;
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Children named OUTLINE_OBJ_NAME or outline_child are never cloned, so pieces from an earlier
	/// call are not copied again.
	/// </summary>
	public void create(){
		goWithMfs.Clear();
		GameObject go = new GameObject();
		go.transform.parent = gameObject.transform;
		go.name = OUTLINE_OBJ_NAME;
		go.layer = gameObject.layer;
		List<GameObject> temp = new List<GameObject>();
		List<GameObject> temp2 = new List<GameObject>();
		
		//Save the hirarchy so that you can create a copy with the exact same hirarchy
		findAllChildren(gameObject,temp);
		
		//if this object has a meshFilter component, it means that it has one he can render. Add it to the list goWithMfs
		if(gameObject.GetComponent<MeshFilter>()!=null){
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
	
			go.GetComponent<MeshFilter>().mesh = gameObject.GetComponent<MeshFilter>().mesh;
			go.GetComponent<MeshRenderer>().materials = gameObject.GetComponent<MeshRenderer>().materials;
			go.transform.position = gameObject.transform.position;
			go.transform.rotation = gameObject.transform.rotation;
			// With the copy parented to this object, a local scale of one makes it match this
			// object's size.
			go.transform.localScale = new Vector3(1,1,1) ;
			goWithMfs.Add(go);
		}
		
		//For each of the children
		foreach ( GameObject child in temp){
			//if this child has a MeshFilter component it means that it is also a part of the graphic, and that you need to copy it to the new hirarchy
			if(child.GetComponent<MeshFilter>() != null && !child.name.Equals(OUTLINE_OBJ_NAME) && !child.name.Equals("outline_child")){
				GameObject go2 = (GameObject)Instantiate(child,child.transform.position,child.transform.rotation);
				go2.transform.parent = gameObject.transform;
				go2.name = "outline_child";
				go2.transform.localScale = child.transform.localScale;
	
				findAllChildrenRecursive(go2,temp2);
				go2.layer = gameObject.layer;
				temp2.Add(go2);
				
				// temp2 keeps growing across children, so the Contains check stops a copy from
				// being queued twice.
				foreach(GameObject child2 in temp2){
					if(!goWithMfs.Contains(child2) && child2.GetComponent<MeshFilter>() != null){
						goWithMfs.Add(child2);
					}
				}
			}
		}
		
		foreach ( GameObject gameObjectIterator in goWithMfs){
			Mesh mesh = gameObjectIterator.GetComponent<MeshFilter> ().mesh;
			Mesh meshClone = CloneMesh (mesh);
			MeshRenderer renderer = gameObjectIterator.GetComponent<MeshRenderer> ();
	
			Vector3[] vertices = mesh.vertices;
			Vector3[] normals = mesh.normals;
	
			Vector3[] newVerticies = meshClone.vertices;
			int[] tris = meshClone.triangles;
			Destroy(meshClone);
			List<int> vertTrackList = new List<int> ( );
			
			Vector3 totalNormal = Vector3.zero;
			Vector3 avarage = Vector3.zero;
			Vector3 totalvert = Vector3.zero;

			List<Vector3> usedPositions = new List<Vector3> (vertices.Length);
		
			// For each vertex, every vertex at the same position, itself included, feeds its
			// normal into the running blend, so all copies of a split vertex at a hard edge get
			// the same offset and the shell has no gaps; the scan is quadratic in vertex count.
			for(int x = 0; x < vertices.Length; x++) {
				bool isVertinTris = false;
				Vector3 newnormals = Vector3.zero;
				for(int y = 0; y < vertices.Length; y++) {
					if(Mathf.Approximately(vertices[x].x,vertices[y].x) && Mathf.Approximately(vertices[x].y,vertices[y].y) && Mathf.Approximately(vertices[x].z,vertices[y].z)){
						isVertinTris = true;
						newnormals += normals[y];
						newnormals /= 2;
					}
				}
	
				if(!isVertinTris){
					newVerticies[x] += normals[x]*0.5f;
				}else{
					newVerticies[x] += newnormals*0.5f;
				}
			}
			
			// Offsets go into the copy's own mesh; bounds are recomputed so culling sees the
			// larger shape, and normals follow the moved positions.
			mesh.vertices = newVerticies;
			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
			mesh.Optimize();
	
			// Double-sided outlines use a translucent shader at alpha 0.3; otherwise the copy gets
			// the opaque outline colour.
			if(doubleSidedOutline){
				renderer.materials = new Material[]{new Material (Shader.Find ("Custom/TransVertexLitDouble"))};
				Color col = new Color(outlineColor.r,outlineColor.g,outlineColor.b,0.3f);
				renderer.materials[0].color = col;
			}else{
				renderer.materials = new Material[]{new Material (Shader.Find ("Diffuse"))};
				renderer.materials[0].color = outlineColor;
			}
		}
		
		// Moving the cloned children under the outline object last keeps the whole shell in one
		// subtree named OUTLINE_OBJ_NAME.
		foreach(GameObject childGmo in temp2){
			childGmo.transform.parent = go.transform;
			childGmo.AddComponent<ReverseNormals>();
		}
		
		go.AddComponent<ReverseNormals>();
	}
	
	//This method finds all the children recursively of the object passed in.
	//It does so by iterating through all its children and saving them to the parameter output.
	//If any of the children also has a child, it calls this method again with that childs as the gameobject.
	public static void findAllChildrenRecursive(GameObject obj, List<GameObject> output){
		foreach (Transform child in obj.transform) {
			output.Add (child.gameObject);
			if (child.childCount > 0) {
				findAllChildrenRecursive (child.gameObject, output);
			}
		}
	}
	
	//Same as the method above, but it doesn't call it self recursively
	public static void findAllChildren(GameObject obj, List<GameObject> output){
		foreach(Transform child in obj.transform){
			output.Add(child.gameObject);
		}
	}
	
	/// <summary>
	/// create only reads this copy's vertices as the starting positions for the offsets. Vertices
	/// are set before triangles so the triangle indices refer to vertices that exist.
	/// </summary>
	static Mesh CloneMesh(Mesh mesh){
        Mesh clone = new Mesh();
        clone.vertices = mesh.vertices;
        clone.normals = mesh.normals;
        clone.tangents = mesh.tangents;
        clone.triangles = mesh.triangles;
        clone.uv = mesh.uv;
        clone.uv2 = mesh.uv2;
        clone.uv2 = mesh.uv2;
        clone.bindposes = mesh.bindposes;
        clone.boneWeights = mesh.boneWeights;
        clone.bounds = mesh.bounds;
        clone.colors = mesh.colors;
        clone.name = mesh.name;
        return clone;
    }
}
