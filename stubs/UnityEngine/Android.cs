// Stand-in for the Unity engine (namespace UnityEngine), which these machines lack: see README.
// Android's Java bridge: there is no Java here; calls do nothing and return default values.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		internal string className { get; private set; }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public void Set<T>(string fieldName, T val) { }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void SetStatic<T>(string fieldName, T val) { }
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
	public class AndroidJavaProxy
	{
		public readonly string javaInterface;
		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
	}
	public delegate void AndroidJavaRunnable();
}
