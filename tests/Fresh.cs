using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

/// <summary>
/// Runs a test body in its own copy of the game's assemblies, so every singleton, pool and static
/// starts anew, as in a freshly started player.
/// </summary>
static class Fresh
{
    static readonly string[] s_own = { "Tests", "Example", "Assembly-CSharp", "UnityEngine", "UnityPlugin", "GameAnalyticsSDK", "WeaponTrail" };

    class Context : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            if (Array.IndexOf(s_own, name.Name) < 0)
            {
                return null;
            }
            return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
        }
    }

    public static void Run(Action body)
    {
        Run((Delegate)body);
    }

    /// <summary>
    /// The same for a body that takes arguments; it must not capture anything.
    /// </summary>
    public static void Run(Delegate body, params object[] args)
    {
        Assembly tests = new Context().LoadFromAssemblyName(typeof(Fresh).Assembly.GetName());
        Type type = tests.GetType(body.Method.DeclaringType.FullName, true);
        object target = null;
        if (null != body.Target)
        {
            target = type.GetField("<>9", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
        }
        MethodInfo method = type.GetMethod(body.Method.Name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }
}
