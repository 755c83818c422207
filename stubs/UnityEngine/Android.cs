// Stand-in for Unity's AndroidJavaClass and AndroidJavaObject: off Android there is no Java, so every use throws as Unity does.
using System;

namespace UnityEngine
{
	public partial class AndroidJavaObject : IDisposable
	{
		protected AndroidJavaObject() { }

		internal static Exception Off() { return new Exception("AndroidJavaObject: there is no Java VM off Android."); }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw Off(); }
		public FieldType GetStatic<FieldType>(string fieldName) { throw Off(); }
		public void Dispose() { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { throw Off(); }
	}
}
