// Stand-in for the Live2D runtime (namespace live2d); plain: draws nothing, loading model or motion data from bytes succeeds, a motion finishes at once.
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		public static void init() { }

		public static void dispose() { }
	}

	public class Live2DModelUnity
	{
		public static Live2DModelUnity loadModel(byte[] data) { return new Live2DModelUnity(); }

		public void setRenderMode(int mode) { }
		public void setLayer(int layer) { }
		public float getCanvasWidth() { return 0f; }
		public void setTexture(int index, Texture2D texture) { }
		public void setMatrix(Matrix4x4 matrix) { }
		public int getParamIndex(string id) { return 0; }
		public void setParamFloat(int index, float value) { }
		public void addToParamFloat(string id, float value) { }
		public void loadParam() { }
		public void saveParam() { }
		public void update() { }
		public void draw() { }
	}

	public abstract class AMotion
	{
	}

	public class Live2DMotion : AMotion
	{
		public static Live2DMotion loadMotion(byte[] data) { return new Live2DMotion(); }

		public void setLoop(bool loop) { }
	}

	public class MotionQueueManager
	{
		private int lastId;

		public int startMotion(AMotion motion, bool autoDelete) { return ++lastId; }
		public bool isFinished() { return true; }
		public bool isFinished(int id) { return true; }
		public void updateParam(Live2DModelUnity model) { }
	}
}
