/*
 * Keeps, for each original prefab, a list of inactive instances free for reuse, and maps each
 * instance it made back to its original so that Push can find the right list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reuses instances of originals: Pull takes a returned one or makes a new one, Push returns it.
/// </summary>
public static class Pool
{
    private static readonly Dictionary<GameObject, List<GameObject>> _free = new Dictionary<GameObject, List<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> _originals = new Dictionary<GameObject, GameObject>();

    public static GameObject Pull(GameObject original, Transform parent)
    {
        List<GameObject> free;
        if (!_free.TryGetValue(original, out free))
        {
            free = _free[original] = new List<GameObject>();
        }
        // A free instance destroyed elsewhere compares equal to null in Unity, so it is dropped
        // here and never handed out.
        free.RemoveAll(x => x == null);
        GameObject instance = free.FirstOrDefault();
        if (instance != null)
        {
            free.Remove(instance);
        }
        else
        {
            // A new instance is recorded against its original, and its components, inactive ones
            // included, are set up once.
            instance = Object.Instantiate(original);
            _originals[instance] = original;
            foreach (PoolComponent component in instance.GetComponentsInChildren<PoolComponent>(true))
            {
                component.OnPoolInitialization();
            }
        }
        // The instance is reparented keeping its local transform, then activated so that the
        // activation callbacks run on an active object.
        instance.transform.SetParent(parent, false);
        instance.SetActive(true);
        foreach (PoolComponent component in instance.GetComponentsInChildren<PoolComponent>())
        {
            component.OnPoolActivation();
        }
        return instance;
    }

    public static void Push(GameObject instance)
    {
        foreach (PoolComponent component in instance.GetComponentsInChildren<PoolComponent>())
        {
            component.OnPoolDeactivation();
        }
        instance.SetActive(false);
        _free[_originals[instance]].Add(instance);
    }
}
