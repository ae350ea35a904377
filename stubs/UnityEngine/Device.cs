// Stands in for Unity's device access (SystemInfo, AndroidJavaClass/AndroidJavaObject): this is no phone, so there is no Java VM.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>
        /// Always "PC" here, whereas Unity reports the running device's model.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected AndroidJavaObject() { }

        internal static Exception NoJava(string what) { return new Exception("JNI: no Java VM here (" + what + ")"); }

        public void Call(string methodName, params object[] args) { throw NoJava(methodName); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw NoJava(methodName); }
        public FieldType Get<FieldType>(string fieldName) { throw NoJava(fieldName); }
        public FieldType GetStatic<FieldType>(string fieldName) { throw NoJava(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw NoJava(className); }
    }
}
