// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass/AndroidJavaRunnable: no Android Java classes here, so a call does nothing (logged)
// and a read returns the type's default, a Java object for an AndroidJavaObject; runOnUiThread runs its runnable, as the activity does.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable runnable)
                runnable();
            else
                Debug.Log("Android: no Java class " + className + " here, " + methodName + " does nothing");
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)new AndroidJavaObject(className + "." + fieldName);
            return default;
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
