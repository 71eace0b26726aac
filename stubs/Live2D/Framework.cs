// Stand-in for the Live2D framework helpers (namespace live2d.framework); plain: loading from bytes succeeds, nothing moves.
namespace live2d.framework
{
	public class L2DExpressionMotion : AMotion
	{
		public static L2DExpressionMotion loadJson(byte[] data) { return new L2DExpressionMotion(); }
	}

	public class L2DPhysics
	{
		public static L2DPhysics load(byte[] data) { return new L2DPhysics(); }

		public void updateParam(Live2DModelUnity model) { }
	}

	public class L2DTargetPoint
	{
		private float x;
		private float y;

		public void Set(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float getX() { return x; }
		public float getY() { return y; }
		public void update() { }
	}
}
