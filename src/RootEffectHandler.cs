using System.Collections;
using UnityEngine;

/// <summary>
/// The highlight under a unit whose order icon is pressed: taken from the Pool, it goes back after its
/// time.
/// </summary>
public class RootEffectHandler : PoolComponent
{
    #region fields

    [SerializeField]
    private float _lifeTime = 1f;

    #endregion

    #region methods

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
        StartCoroutine(ReturnToPool());
    }

    public override void OnPoolDeactivation()
    {
    }

    private IEnumerator ReturnToPool()
    {
        yield return new WaitForSeconds(_lifeTime);
        Pool.Push(gameObject);
    }

    #endregion
}
