/*
 * Keeps a row of copies of a template GameObject whose size follows CopyNumber, spacing them by
 * positionDifference. The template itself stays element 0 of clones, so a count of N means the
 * template plus N-1 instances. Setting the count runs Apply, which instantiates or destroys the
 * difference and then re-places every element. In play mode the instances are destroyed along with
 * the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
//DestroyClones() 必ず明示的にDestroyするのを忘れないこと
public class CloneUI : MonoBehaviour, IEnumerable<GameObject>
{

	
	[SerializeField]
	GameObject copyObject;
	
	[SerializeField]
	int copyNumber;
	public int CopyNumber{
		get{
			// Destroyed entries are dropped first, so the count reports live objects, template
			// included, rather than the last requested value.
			ExcludeDestroyed();
			copyNumber = clones.Count;
			return copyNumber;
		}
		set{
			// A positive request while the template is hidden in play mode still runs Apply, even
			// if the count is unchanged. For example, 0 then 1 leaves the count at 1 but shows the
			// template again.
			if(CopyNumber != value || (Application.isPlaying && copyObject && !copyObject.activeSelf && value > 0)){
				copyNumber = value;
				Apply();
			}
		}
	}
	
	
	[SerializeField]
	Vector3 positionDifference = Vector3.up * -50;
	
	
	IEnumerator IEnumerable.GetEnumerator(){
		return GetEnumerator();
	}
	
	public IEnumerator<GameObject> GetEnumerator()
	{
		ExcludeDestroyed();
		return clones.GetEnumerator();
	}
	
	void ExcludeDestroyed()
	{
		clones = clones.Where((go)=>go != null).ToList();
		if(copyObject && clones.Count == 0)
			clones.Add(copyObject);
	}
	
	
	List<GameObject> clones = new List<GameObject>();
	
	void Apply()
	{
		copyNumber = Mathf.Max(0,copyNumber);
		
		if(copyObject == null)
			return;
		
		ExcludeDestroyed();
		
		Transform copyTransform = copyObject.transform;
		Vector3 originalPosition = copyTransform.localPosition;
		Vector3 originalScale = copyTransform.localScale;
		Quaternion originalRotation = copyTransform.localRotation;
		Transform originalParent = copyTransform.parent;
		
		
		if(Application.isPlaying && copyNumber > 0)
			copyObject.SetActive(true);
		
		// Create
		int createNum = copyNumber - clones.Count;
		for(int i = 0; i < createNum; i ++)
		{
			GameObject clone = (GameObject)Instantiate(copyObject);
			clones.Add(clone);
		}
		
		// Delete
		int deleteNum = -createNum;
		// With four entries, a request of 2 destroys entries 2 and 3. A request of 0 keeps and
		// hides the template at index 0 and removes the other three.
		if( 0 < deleteNum )
		{
			int number;
			if(copyNumber == 0)
			{
				if(Application.isPlaying)
					copyObject.SetActive(false);
				number = 1;
				deleteNum --;
			}
			else
			{
				if(Application.isPlaying)
					copyObject.SetActive(true);
				number = copyNumber;
			}
			
			foreach(GameObject clone in clones.Skip(number))
				Destroy(clone);
			
			clones.RemoveRange(number, deleteNum);
		}
		
		
		// Set Transform
		{
			int i = 0;
			foreach(GameObject clone in clones)
			{
				Transform trans = clone.transform;
				
				// Index 0 is the template itself and keeps its name and parent; instances become
				// name@i under the template's parent.
				if(i > 0){
					clone.name = copyObject.name + "@" + i;
					trans.parent = originalParent;
				}
				
				// Element i sits at the template's position plus i steps, so with the default step
				// the y offsets are 0, -50, -100.
				trans.localPosition = originalPosition + positionDifference * (i++);
				trans.localRotation = originalRotation;
				trans.localScale = originalScale;
				
			}
		}
		
	}
	
	// Call When Application.isPlaying
	void OnDestroy()
	{
		if(Application.isPlaying)
			DestroyClones();
	}
	
	void Awake()
	{
		if(Application.isPlaying)
			enabled = false;
	}
	
	// Call On Edit proccess
	public void DestroyClones()
	{
		ExcludeDestroyed();
		foreach(GameObject clone in clones)
		{
			// Every entry except the template is destroyed.
			if(clone != copyObject)
				NGUITools.DestroyImmediate(clone);
		}
	}
	
}
