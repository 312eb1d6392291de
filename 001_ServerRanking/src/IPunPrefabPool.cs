using UnityEngine;

/// <summary>
/// Defines the callbacks that can be used to create and destroy PUN network-instantiable GameObjects.
/// </summary>
public interface IPunPrefabPool
{
    /// <summary>
    /// Called to get an instance of a prefab - PUN will call this when some code attempts to instantiate a prefab.
    /// </summary>
    /// <param name="prefabId">prefabId matches what you passed with Instantiate, e.g. in case you want to have different IPunPrefabPools for different types of objects.</param>
    /// <param name="position">The initial position of the new object.</param>
    /// <param name="rotation">The initial rotation of the new object.</param>
    /// <returns>The new instance of a GameObject. The PhotonViews on it will get the values from the "instantiationData" that was passed with Instantiate(prefabId,position,rotation,data).</returns>
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    /// <summary>
    /// Called to destroy an instance of a prefab - PUN will call this when an object gets destroyed (which you can invoke via PhotonNetwork.Destroy).
    /// </summary>
    /// <param name="gameObject">The instance to destroy.</param>
    void Destroy(GameObject gameObject);
}
