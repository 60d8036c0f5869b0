// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass/AndroidJavaRunnable: no Android here, calls do nothing and reads return the type's default.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default;

        public FieldType Get<FieldType>(string fieldName) => default;

        public FieldType GetStatic<FieldType>(string fieldName) => default;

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
