/*
 * Runs a carousel of pickup icons placed around a circle in world space, with a label strip that
 * slides in step. SetPickupData lays the icons out at equal angles, enlarges the front one and
 * records the label grid and panel width. OnRight and OnLeft move each settled icon's target angle
 * by one step; PlayAnim calls OnRight, and a horizontal flick calls either one. Update then runs
 * SubTaskChangeAnime once to pick the new front index and label target, and runs UpdateRight or
 * UpdateLeft each frame until the icons land. ZSort reassigns draw depths by world z after each
 * layout change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PickupCarousel : UnitBehaviour {

    private enum ESubTask : int{
        ESubTaskIdel,
        ESubTaskChangeAnime,
        ESubTaskRun,
    }

    /// <summary>
    /// These are the front icon's scale and every other icon's scale; MoveIcon moves between them
    /// by moveScale per call.
    /// </summary>
    private const float		fScaleMax					= 0.65f;
    private const float     fScaleMin                   = 0.45f;

    private ESubTask eSubTask;
    private int iconCount;
    private bool bRight;
    private float fRot;
    private float moveTime;

	public float flickThreshold;
	private Gestures gestures;
	private BoxCollider boxCollider;
	private Camera currentCamera;

    private GameObject rootLabel;
	private float width;
	private float nextX;
	public float distance = 0.18f;
	private float moveScale = 0.003f;
	private float moveTrans = 1.1f;
	private float offsetX = -0.205f;
	private float offsetY = 0.05f;

	public class IconMove{
		public GameObject icon;
		public UITexture texture;
		public UISprite sprite;
		public Transform trans;
		public float deg;
		public float toDeg;
		public float time;
	}
	private List<IconMove> list = new List<IconMove>();

	private class SortParam{
		public float z;
		public int index;
	}

	/// <summary>
	/// Index in the icon list of the enlarged icon; firstFront keeps the value seen at Start for
	/// SetPickupData's layout.
	/// </summary>
	private int front = 1;
	private int firstFront = 1;
	/// <summary>
	/// Rotation speed in degrees per second; together with fRot it sets moveTime.
	/// </summary>
	private float moveRot = 100f;

    protected override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    protected override void Start()
    {
        base.Start();

		// Flicks count only when they start inside this object's collider, which must exist in the
		// scene.
		boxCollider = GameObject.Find("GachaTopUi").GetComponent<BoxCollider>();
        Utility.ASSERT(boxCollider != null);

		currentCamera = Camera.allCameras[0];
		Utility.ASSERT(currentCamera != null);

		Utility.ASSERT(flickThreshold >= 0f);
		gestures = GetComponent<Gestures>();
		Utility.ASSERT(gestures != null);

		gestures.FlickEvent += FlickEvent;

		firstFront = front;

		eSubTask = ESubTask.ESubTaskIdel;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

		switch (eSubTask)
		{
        case ESubTask.ESubTaskIdel:
			{
				break;
			}
        case ESubTask.ESubTaskChangeAnime:
			{
				SubTaskChangeAnime();
				break;
			}
		}

		if (iconCount > 0 && (eSubTask != ESubTask.ESubTaskIdel))
		{
			if (bRight)
			{
				UpdateRight();
			}
			else
			{
				UpdateLeft();
			}
		}
    }

    public void PlayAnim()
    {
        if (eSubTask != ESubTask.ESubTaskIdel)
        {
            return;
        }

        OnRight();
    }

	public void SetPickupData(List<GameObject> iconList, List<UITexture> textureList, List<UISprite> spriteList, GameObject label)
    {
		UIPanel panel = label.GetComponent<UIPanel>();
        rootLabel = GameUtility.FindChildComponent<Transform>(label, "Grid").gameObject;
		width = panel.GetViewSize().x;

		// textureList and spriteList are indexed in step with iconList and need at least as many
		// entries.
		iconCount = iconList.Count;

		// Step angle per icon, floored: 5 icons give 72 degrees and a moveTime of 72/100 = 0.72
		// seconds.
		fRot = Mathf.Floor(360f/iconCount);

		moveTime = fRot/moveRot;

		float deg = 270f;

		int idx = 0;
        foreach (GameObject icon in iconList)
        {
			if (idx != front)
			{
				icon.transform.localScale = new Vector3(fScaleMin, fScaleMin, fScaleMin);
			}
			else
			{
				icon.transform.localScale = new Vector3(fScaleMax, fScaleMax, fScaleMax);
			}

			int		index = idx - front + firstFront;

			if (index < 0)
			{
				index = iconCount - 1;
			}
			else if (index >= iconCount)
			{
				index = 0;
			}

			IconMove move = new IconMove();
			move.icon = icon;
			move.texture = textureList[idx];
			move.sprite = spriteList[idx];
			move.trans = move.icon.transform;
			// Slot 1 lands on 270 degrees, the smallest z, so ZSort draws it on top; with 5 icons,
			// slot 0 gets 198, slot 2 gets 342 and slot 3 gets 414 - 360 = 54.
			move.deg = (fRot * (index - 1)) + deg;

			if (move.deg > 360)
			{
				move.deg = move.deg - 360f;
			}

			move.deg = Mathf.Floor(move.deg);
			move.toDeg = move.deg;
			move.time = 0f;

            float		rad = move.deg * Mathf.Deg2Rad;
            // World position on a circle of radius distance in the x-z plane, shifted by offsetX
            // and raised by offsetY.
            Vector3		pos = new Vector3(Mathf.Cos(rad) * distance + offsetX, offsetY, Mathf.Sin(rad) * distance);

            move.trans.position = pos;

			list.Add(move);

			idx++;
		}

		ZSort();
	}

	private void SubTaskChangeAnime()
	{
		Vector3 pos = rootLabel.transform.localPosition;

		// Moving right lowers front. When front wraps from 0 to the last icon, the label strip
		// first jumps to -2*width so that its target, -width, is one panel width away. Moving left
		// mirrors this with +2*width.
		if (bRight)
		{
			front--;

			if (front < 0)
			{
				front = iconCount - 1;
				pos.x = -width * 2;
                rootLabel.transform.localPosition = pos;
			}

			nextX = pos.x + width;
		}
		else
		{
			front++;
			if (front >= iconCount)
			{
				front = 0;
				pos.x = width * 2;
				rootLabel.transform.localPosition = pos;
			}

			nextX = pos.x - width;
		}

		eSubTask = ESubTask.ESubTaskRun;
	}

    public void UpdateRight()
	{
		bool	bEnd = false;

		for	(int idx = 0; idx < iconCount; idx++)
        {
			IconMove	icon = list[idx];

			// A time of 0 marks an icon that has landed; bEnd is overwritten on each pass, so the
			// return to idle follows the last icon in the list.
			if (icon.time == 0f)
			{
				bEnd = true;
				continue;
			}
			else
			{
				bEnd = false;
			}

			// Advances by moveRot degrees per second and wraps past 360.
			icon.deg += moveRot * Time.deltaTime;

			if (icon.deg > 360)
			{
				icon.deg = icon.deg - 360f;
			}

			MoveIcon(icon, idx);
		}

		ZSort();

		if (bEnd)
		{
			eSubTask = ESubTask.ESubTaskIdel;
		}
	}

    public void UpdateLeft()
    {
		bool	bEnd = false;

		for	(int idx = 0; idx < iconCount; idx++)
        {
			IconMove	icon = list[idx];

			if (icon.time == 0f)
			{
				bEnd = true;
				continue;
            } 
			else
			{
				bEnd = false;
			}

			icon.deg -= moveRot * Time.deltaTime;

			if (icon.deg < 0)
			{
				icon.deg = 360 + icon.deg;
			}

			MoveIcon(icon, idx);
		}

		ZSort();

		if (bEnd)
		{
			eSubTask = ESubTask.ESubTaskIdel;
		}
	}

	public void MoveIcon(IconMove icon, int idx)
	{
		if (icon == null)
		{
			return;
		}

		float	time = Time.time - icon.time;

		// Once moveTime has passed, the icon snaps to its target angle and its time is cleared,
		// which is what ends its move.
		if (time > moveTime)
		{
			icon.time = 0f;
			icon.deg = icon.toDeg;
		}

        float		rad = icon.deg * Mathf.Deg2Rad;
        Vector3		pos = new Vector3(Mathf.Cos(rad) * distance + (offsetX), offsetY, Mathf.Sin(rad) * distance);
        
        icon.trans.position = pos;

		Vector3		scale = icon.trans.localScale;
		float		moveScl = 0f;

		// The front icon grows and the others shrink by moveScale per call, so a scale can pass
		// its bound by up to one step.
		if (front == idx)
		{
			if (scale.x < fScaleMax)
			{
				moveScl += moveScale;
			}
		}
		else
		{
			if (scale.x > fScaleMin)
			{
				moveScl -= moveScale;
			}
		}

		scale.x += moveScl;
		scale.y += moveScl;
		scale.z += moveScl;

		icon.trans.localScale = scale;

		Vector3		labelPos = rootLabel.transform.localPosition;

		// Because this runs once per moving icon each frame, the label moves up to moveTrans times
		// that count per frame, and it snaps to nextX once the icon has landed.
		if (labelPos.x < nextX)
		{
			labelPos.x += moveTrans;
		}
		else if (labelPos.x > nextX)
		{
			labelPos.x -= moveTrans;
		}

		labelPos.y = 0;

		if (icon.time <= 0f)
		{
			labelPos.x = nextX;
		}

		rootLabel.transform.localPosition = labelPos;
	}

	public void ZSort()
	{
		SortParam[]		param = new SortParam[iconCount];

		int	idx;
		for	(idx = 0; idx < iconCount; idx++)
		{
			IconMove		icon = list[idx];
			SortParam		p = new SortParam();
			p.z = icon.trans.position.z;
			p.index = idx;
			param[idx] = p;
		}

		// CompareZ orders by z descending, so the icon with the largest z comes first and gets the
		// lowest depth; icons with equal z share a depth, and every depth is offset by 13.
		Array.Sort(param, CompareZ);

		int		depth = 0;
		float	z = 0f;

		for	(idx = 0; idx < iconCount; idx++)
		{
			IconMove		icon = list[param[idx].index];
			if (z != param[idx].z)
			{
				z = param[idx].z;
				depth++;
			}

			SetDepth(icon.texture, depth + 13);
			SetDepth(icon.sprite, depth + 13);
		}
	}

	static private int CompareZ(SortParam a, SortParam b)
	{
		float	result = b.z - a.z;
		if (result == 0f)
		{
			return 0;
		}
		else if (result < 0f)
		{
			return -1;
		}
		return 1;
	}

	private void SetDepth(UITexture texture, int depth)
	{
		if (texture != null)
		{
        	texture.depth = depth;
		}
	}

	private void SetDepth(UISprite sprite, int depth)
	{
		if (sprite != null)
		{
			sprite.depth = depth;
		}
	}

    public void OnRight()
    {
    	if (eSubTask != ESubTask.ESubTaskIdel)
    	{
			return;
		}

		// Skips icons still moving. Each settled icon's target moves one step up, wrapping above
		// 360, and the icon is stamped with the start time; the move starts only if at least one
		// icon changed.
		bool	bChange = false;
		for	(int idx = 0; idx < iconCount; idx++)
        {
			IconMove	icon = list[idx];
			if (icon.deg != icon.toDeg)
			{
				continue;
			}
			icon.toDeg += fRot;
			if (icon.toDeg > 360)
			{
				icon.toDeg = icon.toDeg - 360f;
			}
			icon.time = Time.time;
			bChange = true;
		}

		if (bChange)
		{
			bRight = true;
			eSubTask = ESubTask.ESubTaskChangeAnime;
		}
	}

	public void OnLeft()
    {
    	if (eSubTask != ESubTask.ESubTaskIdel)
    	{
			return;
		}

		bool	bChange = false;
		for	(int idx = 0; idx < iconCount; idx++)
        {
			IconMove	icon = list[idx];
			if (icon.deg != icon.toDeg)
			{
				continue;
			}
			// Mirrors OnRight, with the target moved one step lower and wrapped below 0.
			icon.toDeg -= fRot;
			if (icon.toDeg < 0)
			{
				icon.toDeg = 360 + icon.toDeg;
			}
			icon.time = Time.time;
			bChange = true;
		}

		if (bChange)
		{
			bRight = false;
			eSubTask = ESubTask.ESubTaskChangeAnime;
		}
    }

    private void FlickEvent(int touchNumber, Vector2 start, Vector2 end, float angle)
    {
	    // Compares only the horizontal screen distance with flickThreshold. A rightward flick
	    // calls OnRight and a leftward one calls OnLeft, each only when the start point hits
	    // boxCollider.
	    Vector3 startWorld = currentCamera.ScreenToWorldPoint(new Vector3(start.x, start.y, 0));

        if (end.x - start.x > this.flickThreshold)
        {
        	if (GameUtility.IsHit(startWorld, boxCollider))
        	{
	  			OnRight();
			}
        }
        else if (start.x - end.x > this.flickThreshold)
        {
	        if (GameUtility.IsHit(startWorld, boxCollider))
	        {
				OnLeft();
		  	}
	  	}
    }
}
