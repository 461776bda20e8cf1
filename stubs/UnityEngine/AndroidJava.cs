// Stand-in for the Unity engine's Android Java bridge: no Java classes exist here, so every call
// answers with its type's default and nothing calls back.
namespace UnityEngine
{
  public class AndroidJavaObject
  {
    public AndroidJavaObject(string className, params object[] args) { }
    public void Call(string method, params object[] args) { }
    public T CallStatic<T>(string method, params object[] args) { return default(T); }
  }

  public class AndroidJavaProxy
  {
    public AndroidJavaProxy(string javaInterface) { }
  }
}
