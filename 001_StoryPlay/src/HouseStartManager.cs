/// <summary>
/// Holds process-wide boot settings for the house scene: which mode to start in (House, Make or
/// HousePopup) and whether to start inside or outside. The private constructor leaves the eagerly
/// created static instance, reached through GetInstance or I, as the only one. Callers write
/// BootType and SideType, and the Is... checks compare against them. Defaults are House and
/// OutSide, and nothing here resets them, so values last until overwritten.
/// </summary>
public sealed class HouseStartManager
{

    public enum EBootType
    {
        House,
        Make,
        HousePopup,
    }

    public enum EBootSide
    {
        InSide,
        OutSide,
    }

   
    private EBootType	eBootType	=	EBootType.House;
    private EBootSide	eSideType	=	EBootSide.OutSide;

    private HouseStartManager()
    {
    }
    static private HouseStartManager instance = new HouseStartManager();
    static public HouseStartManager GetInstance() { return instance; }
    static public HouseStartManager I { get { return instance; } }

    public EBootType BootType
    {
        get{ return eBootType; }
        set{ eBootType = value; }
    }

    public EBootSide SideType
    {
        get{ return eSideType; }
        set{ eSideType = value; }
    }
    
    public bool IsBootHouse()
    {
        return ( BootType == EBootType.House );
    }
    
    public bool IsBootMake()
    {
        return ( BootType == EBootType.Make );
    }
    
    
    public bool IsBootHousePopup()
    {
        return ( BootType == EBootType.HousePopup );
    }
    

    public bool IsBootInside()
    {
        return ( eSideType == EBootSide.InSide );
    }

    public bool IsBootOutSide()
    {
        return ( eSideType == EBootSide.OutSide );
    }


}
