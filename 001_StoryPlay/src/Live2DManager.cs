/// <summary>
/// Process-wide singleton that tracks whether the Live2D library was initialised. InitLive2D calls
/// init and returns true only when the flag is unset. DisposeLive2D calls dispose and returns true
/// whenever the flag is set, but leaves the flag unchanged.
/// </summary>
public sealed class Live2DManager
{
	bool libInit;

	Live2DManager()
	{ 
		libInit = false; 
	}


	private static Live2DManager instance = new Live2DManager();

	public static Live2DManager GetInstance()
	{
	    return instance;
	}

	public static Live2DManager I
	{
		get { return instance; }
	}

	public bool Live2DLibInit
	{
		get { return libInit; }
		set { libInit = value; }
	}
	
	public bool InitLive2D()
	{
		if(!this.Live2DLibInit)
		{
			live2d.Live2D.init();
			this.Live2DLibInit = true;
			return true;
		}

		return false;
	}

	public bool DisposeLive2D()
	{
		if(this.Live2DLibInit)
		{
			live2d.Live2D.dispose();
			return true;
		}

		return false;
	}
}
