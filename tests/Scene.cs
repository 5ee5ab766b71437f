using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts scenes as the game does, through the engine stand-in.
/// </summary>
public static class Scene
{
    /// <summary>
    /// A fresh engine, prefs and save folder, and the map scene started ("2-Map"): MapCore's object,
    /// as the scene holds it, and the first frame run.
    /// </summary>
    public static MapCore StartMap(int campaign = 0)
    {
        Host.Reset();
        Host.SetPersistentDataPath(Directory.CreateTempSubdirectory("game-tests").FullName);
        MenuLoader.CampaignIndex = campaign;
        Application.LoadLevel("2-Map");
        MapCore core = Host.Placeholder("MapCore").AddComponent<MapCore>();
        Host.Step();
        return core;
    }

    /// <summary>
    /// A private or serialized field of an object, as the scene wires it.
    /// </summary>
    public static T Field<T>(object owner, string name)
    {
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return (T)field.GetValue(owner);
            }
        }
        throw new ArgumentException(name);
    }
}
