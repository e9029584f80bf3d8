// Stand-in for UnityEngine (Unity engine): AndroidJavaObject / AndroidJavaClass; there is no device, so calls are logged and answer the default.
namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        protected readonly string m_ClassName;

        protected AndroidJavaObject(string className) => m_ClassName = className;

        public void CallStatic(string methodName, params object[] args) => Debug.Log("AndroidJava " + m_ClassName + "." + methodName + " (no device)");

        public T CallStatic<T>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            return default;
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
