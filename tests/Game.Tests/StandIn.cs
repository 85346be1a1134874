using System;
using System.Linq;
using UnityEngine;

/// <summary>Each test starts from an empty engine stand-in and drives it as a host.</summary>
public abstract class StandIn : IDisposable
{
    protected StandIn() { Host.Reset(); }
    public void Dispose() { Host.Reset(); }

    /// <summary>Loads a scene built by the builder and runs its first frame; returns what the builder made.</summary>
    protected static T Load<T>(string scene, Func<T> build)
    {
        T made = default(T);
        Host.RegisterScene(scene, () => made = build());
        Application.LoadLevel(scene);
        Host.Step();
        Host.Step();
        return made;
    }

    protected static void Tap(string button)
    {
        Host.Press(button);
        Host.Step();
        Host.Release(button);
        Host.Step();
    }

    protected static void Move(string axis, float value)
    {
        Host.SetAxis(axis, value);
        Host.Step();
        Host.SetAxis(axis, 0);
        Host.Step();
    }
}
