using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Loads a scene in this process, built by the host's own scene code, for tests that set up a board
/// or read a value the host does not print. The scripts keep static state: such tests run one at a
/// time, and each sets the flags it needs.
/// </summary>
static class InGame
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    public static readonly List<string> Printed = new List<string>();

    static InGame()
    {
        Engine.Output = Printed.Add;
        Scenes.Register();
    }

    public static void Load(string scene)
    {
        Application.persistentDataPath = Play.NewData();
        Printed.Clear();
        Engine.LoadScene(scene);
        Engine.Step();
    }

    public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(); }

    public static T Get<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, All).GetValue(target);
    }

    public static void Set(object target, string name, object value)
    {
        target.GetType().GetField(name, All).SetValue(target, value);
    }
}
