using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine and reads what the scripts printed.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        Engine.Reset();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }
}
