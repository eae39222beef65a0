// Stand-in for the Unity engine: the Android runtime is a device; calls return stand-in objects and are logged.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }
		public T Call<T>(string methodName, params object[] args) { return Result<T>(methodName, args); }
		public void Dispose() { }

		protected T Result<T>(string methodName, object[] args)
		{
			Debug.Log("Android " + className + "." + methodName + "(" + Describe(args) + ")");
			return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject(className + "." + methodName) : default(T);
		}

		static string Describe(object[] args)
		{
			string s = string.Empty;
			foreach (object a in args) s += (s.Length > 0 ? ", " : string.Empty) + (a is string[] list ? string.Join(" ", list) : a);
			return s;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public T GetStatic<T>(string fieldName) { return Result<T>(fieldName, new object[0]); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Result<object>(methodName, args); }
	}
}
