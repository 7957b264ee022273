// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity engine, not available here).
// There is no Java VM on this platform: construction works, any call into Java throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new NotSupportedException("No Java VM on this platform: " + className + "." + fieldName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new NotSupportedException("No Java VM on this platform: " + className + "." + methodName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
