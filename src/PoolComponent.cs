using UnityEngine;

/// <summary>
/// A component of a pooled object: told when the object is made, taken from the pool and given back.
/// </summary>
public abstract class PoolComponent : MonoBehaviour
{
    public abstract void OnPoolInitialization();

    public abstract void OnPoolActivation();

    public abstract void OnPoolDeactivation();
}
