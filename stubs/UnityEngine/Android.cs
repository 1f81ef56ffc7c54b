// Stands in for Unity's Android bridge: AndroidJavaClass hands static calls to the Java-side
// stand-ins in AndroidPlugin.cs, or prints them where there is none.
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class AndroidJavaClass
{
    private readonly string className;

    public AndroidJavaClass(string className)
    {
        this.className = className;
    }

    /// <summary>Calls the Java-side stand-in's method, or prints "[android] class.method(args)".</summary>
    public void CallStatic(string methodName, params object[] args)
    {
        var method = typeof(AndroidJavaClass).Assembly.GetType(className)?.GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        if (method == null)
        {
            Debug.Log("[android] " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
            return;
        }
        method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}
