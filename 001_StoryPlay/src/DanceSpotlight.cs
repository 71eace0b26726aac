/*
 * Feeds two spotlight transforms into the texture's shader each LateUpdate, in the editor as well
 * as in play. Each spot's position becomes 0 to 1 coordinates over the texture's world bounds, and
 * its scale divides an aspect correction; both are packed into _Spot1Param and _Spot2Param on the
 * draw call's dynamic material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DanceSpotlight : MonoBehaviour {

	public Transform spotlight1;
	public Transform spotlight2;

	UITexture texture;
	private int spot1ParamId;
	private int spot2ParamId;

	Vector4 preParam1;
	Vector4 preParam2;
	// Use this for initialization
	void Start () {
		texture = GetComponent<UITexture>();
		spot1ParamId = Shader.PropertyToID("_Spot1Param");
		spot2ParamId = Shader.PropertyToID("_Spot2Param");
		// Without the texture or both spotlights, the component disables itself.
		if(texture && spotlight1 && spotlight2)
		{
			LateUpdate();
		}
		else
		{
			enabled = false;
		}
	}

	void OnValidate()
	{
		if(!Application.isPlaying)
		{
			LateUpdate();
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(!spotlight1 || !spotlight2 || !texture)
		{
			return;
		}
		// At zero alpha in play mode, it stops updating after this frame.
		if(texture.color.a == 0 && Application.isPlaying)
		{
			enabled = false;
		}

		Vector3 s1 = spotlight1.position;
		Vector3 s2 = spotlight2.position;
		Vector3 range1 = spotlight1.localScale;
		Vector3 range2 = spotlight2.localScale;

		Vector3[] corners = texture.worldCorners;
		Bounds bounds = new Bounds( corners[0], Vector3.zero);
		for(int i=1; i<4; i++)
		{
			bounds.Encapsulate( corners[i] );
		}
		texture.uvRect = new Rect(0,0,1,1f);
		s1 -= bounds.center;
		s2 -= bounds.center;
		Vector2 scale;
		// The aspect correction scales the longer side: bounds of 200 by 100 give (2, 1), and a
		// spotlight scale of 0.5 then gives zw of (4, 2).
		if(bounds.size.x > bounds.size.y)
		{
			scale.x = bounds.size.x / bounds.size.y;
			scale.y = 1f;
		}
		else
		{
			scale.x = 1f;
			scale.y = bounds.size.y / bounds.size.x;
		}

		// A spotlight at the bounds centre maps to (0.5, 0.5).
		Vector4 param1 = new Vector4(s1.x / bounds.size.x + 0.5f, s1.y / bounds.size.y + 0.5f, scale.x / range1.x , scale.y / range1.y);
		Vector4 param2 = new Vector4(s2.x / bounds.size.x + 0.5f, s2.y / bounds.size.y + 0.5f, scale.x / range2.x , scale.y / range2.y);
		preParam1 = param1;
		preParam2 = param2;
		Material material = texture && texture.drawCall ? texture.drawCall.dynamicMaterial : null;
		// Vectors are set only if the material declares both properties.
		if(material && material.HasProperty(spot1ParamId) && material.HasProperty(spot2ParamId))
		{
			material.SetVector( spot1ParamId, param1);
			material.SetVector( spot2ParamId, param2);
		}
	}
}
