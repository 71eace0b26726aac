/*
 * Spawns randomly chosen sparkle prefabs at random points inside the object's BoxCollider area and
 * destroys each once its one-shot UISimpleAnimation stops. Start turns the collider into a local
 * rectangle. Each Update adds frame time to a timer, spawns a batch once it passes interval, then
 * sweeps finished instances out of instancelist. ExecuteInEditMode makes these callbacks run in
 * edit mode too.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
public class SimpleKiraController : MonoBehaviour {
	[System.Serializable]
	public class SimpleKira
	{
		public GameObject prefab;
		public Vector3	rot;
		public Vector3  scale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	/// <summary>
	/// Entries picked at random; each supplies the prefab, a world rotation and a local scale.
	/// </summary>
	public List<SimpleKira>	kiraList;
	public int 				maxInstance = 100;
	public float 			interval = 1f;
	/// <summary>
	/// Effects created per batch; the cap is checked only before a batch, so with maxInstance 100,
	/// 98 alive and rate 5 the list reaches 103.
	/// </summary>
	public int				rate = 5;
	public bool				autoEnable = true;
	
	private class KiraInstance
	{
		public GameObject gameInstance;
		public UISimpleAnimation animeInstance;
		public bool  enable;
	}
	
	private List<KiraInstance>	instancelist = new List<KiraInstance>();
	
	private float               timer = 0.0f; 

	private Rect                rectArea;
	
	void Start() {
		SetArea();
	}
	
	void Update () {

		if( autoEnable )
		{
			timer += Time.deltaTime;
			if( timer > interval)
			{
				timer = 0.0f;
				PlayEffect();
			}
		}

		UpdateEffect();
	}

	void SetArea() {
		BoxCollider box = GetComponent<BoxCollider>();
		Utility.ASSERT(box != null);
		
		// Rect in the collider's local x/y plane: center (0,0) and size (200,100) give x from -100
		// to 100 and y from -50 to 50.
		rectArea = new Rect( 
		                    box.center.x - box.size.x * 0.5f, 
		                    box.center.y - box.size.y * 0.5f, 
		                    box.size.x, 
		                    box.size.y);
		
		// Disabling leaves the collider as a size marker only; the area is read once, so later
		// collider edits have no effect.
		box.enabled = false;
	}

	void PlayEffect() {
		
		// エフェクトは自動生成だが手動で生成してもいい（そっちがメインか？）
		if( autoEnable == false ) return;
		
		if( kiraList.Count <= 0 ) return;
		
		if( instancelist.Count < maxInstance )
		{
			// 既にあるエフェクトを避けて次から作る
			// 更新インデクスを使い回すとエフェクトが見えてしまう場合がある
			int baseIndex = instancelist.Count;
			
			for( int i=0;i<rate;++i)
			{
				// 生成
				GameObject effect = GetRandomEffect();
				
				// 名前設定（NGUIの描画優先度、子が先の暗黙的なルールを使っているため、単純に作る順番で描画順が決定する）
				int index = baseIndex + i;
				effect.name = string.Format("effect{0:D4}", index);
				
				UISimpleAnimation uiAnime = effect.GetComponent<UISimpleAnimation>();
				Utility.ASSERT( uiAnime != null );
				uiAnime.animeMode = UISimpleAnimation.PlayMode.Once;
				uiAnime.Start();
				uiAnime.Play();
				
				KiraInstance instance = new KiraInstance();
				instance.gameInstance = effect;
				instance.animeInstance = uiAnime;
				instance.enable = true;
				
				instancelist.Add(instance);
			}
		}
	}
	
	void UpdateEffect() {
		
		if( instancelist.Count <= 0 ) return;
		
		// 再生終了を見ているだけです（メモリ監視とかはしていない）
		int count = instancelist.Count;
		for(int i=0;i<count;++i)
		{
			if( instancelist[i].enable )
			{
				if( instancelist[i].animeInstance.IsPlay() == false )
				{
					instancelist[i].enable = false;
				}
			}
		}
		
		// 再生終了したものは破棄
		for(int j=0;j<instancelist.Count;++j)
		{
			if( instancelist[j].enable == false )
			{
				Destroy(instancelist[j].gameInstance);
				instancelist[j].gameInstance = null;
				instancelist[j].animeInstance = null;
				
				instancelist.RemoveAt(j);
			}
		}
	}
	
	GameObject GetRandomEffect() {
		
		int selectNum = Random.Range(0, kiraList.Count);
		GameObject ge = GameUtility.GameInstantiate(kiraList[selectNum].prefab);
		if( ge)
		{
			ge.transform.parent = transform;
			ge.transform.localPosition = Vector3.zero;
			ge.transform.localScale    = kiraList[selectNum].scale;
			// eulerAngles sets world rotation, unlike the local position and scale set around it.
			ge.transform.eulerAngles   = kiraList[selectNum].rot;
			ge.transform.localPosition = GetRandomPos();
			
			return ge;
		}
		
		return null;
	}

	Vector3 GetRandomPos() {

		Vector3 v = new Vector3();
		v.x = Random.Range(rectArea.xMin, rectArea.xMax);
		v.y = Random.Range(rectArea.yMin, rectArea.yMax);
		v.z = 0.0f;
		
		return v;
	}
}
