using UnityEngine;

public class DrawPlanetOrbit : MonoBehaviour
{
	private LineRenderer lineRenderer;
	private float orbitalDistance; //your distance away from the center when orbiting.
	
	private float segments = 100f; //number of segments in your circle. The more the smoother the circle.
	

	void Start ()
	{
		lineRenderer = GetComponent <LineRenderer> ();
		lineRenderer.SetWidth (25f, 25f);
		lineRenderer.material.shader = Shader.Find ("Diffuse");
		lineRenderer.material.SetColor ("_Color", Color.cyan);
		lineRenderer.useWorldSpace = false;
		lineRenderer.SetVertexCount ((int) segments + 1);
		orbitalDistance = transform.GetChild (0).transform.localPosition.z;

		drawOrbitLines ();
	}

	void Update ()
	{
	}

	void drawOrbitLines ()
	{
		float angle = 0f;
		
		for (int i = 0; i < segments + 1; i++) {
			
			Vector2 position;
			position = new Vector2 (Mathf.Sin (Mathf.Deg2Rad * angle) * orbitalDistance,
				Mathf.Cos (Mathf.Deg2Rad * angle) * orbitalDistance);
			lineRenderer.SetPosition (i, new Vector3 (position.y, 0, position.x));
			
			angle += (360f / segments);
		}
	}

}
