/*
 * Plain data holder for a rank: its id, charm, name and effect point, which start as zero or null
 * and are exposed through plain get/set properties. EType lists two kinds, Self and House, and Num
 * equals their count.
 */
using UnityEngine;


public class RankData
{
    private int rankId;
    private int charm;
    private string rankName;
    private int effectPoint;



    public RankData()
    {
        this.rankId = 0;
        this.charm = 0;
        this.rankName = null;
        this.effectPoint = 0;
    }

    public int RankId
    {
        get { return this.rankId; }
        set { this.rankId = value; }
    }

    public int Charm
    {
        get { return this.charm; }
        set { this.charm = value; }
    }


    public string RankName
    {
        get { return this.rankName; }
        set { this.rankName = value; }
    }

    public int EffectPoint
    {
        get { return this.effectPoint; }
        set { this.effectPoint = value; }
    }

	/// <summary>
	/// 区分タイプ.
	/// </summary>
    public enum EType
    {
		Self = 0,
		House = 1,
        Num,
    }


}
