/*
 * Spawns a randomly chosen pedestrian prefab through the injected creation service and attaches
 * the result to this object. CreateRandomPedestrian picks the prefab, keeps the caller's callback
 * in a field and passes OnPedestrianLoaded to NetCreate. That handler parents the instance here at
 * zero local offset and rotation, then hands it to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Zenject;
using TellaDor.Services;
using TellaDor.Attributes;

public class JALTALORTrafficPedestrianGraphicsDescriptor : JALTALORBehaviour
{
    #region Attributes
    [SerializeField]
    private List<GameObject> _pedestrianMeshes;

    [Inject]
    private IGameObjectCreationService _gameObjectCreationService;
    #endregion

    #region Actions
    private Action<GameObject> onPedestrianSpawn;
    #endregion

    #region Public Methods
    public GameObject SelectRandomMesh()
    {
        if (_pedestrianMeshes != null)
        {
            // The int overload of Random.Range excludes Count, so the index runs from 0 to Count -
            // 1.
            GameObject meshInUse = _pedestrianMeshes[UnityEngine.Random.Range(0, _pedestrianMeshes.Count)];
            return meshInUse;
        }
        return null;
    }

    public void CreateRandomPedestrian(Action<GameObject> onPedestrianSpawn)
    {
        var prefab = SelectRandomMesh();
        this.onPedestrianSpawn = onPedestrianSpawn;
        if (prefab != null)
        {
            _gameObjectCreationService.NetCreate(prefab, OnPedestrianLoaded);
        }
    }
    #endregion

    #region Implementations
    public override void JALTALOROnDisable()
    {
    }

    private void OnPedestrianLoaded(GameObject pedestrian)
    {
        // When the result is null, the callback is never invoked.
        if (pedestrian != null)
        {
            pedestrian.transform.parent = gameObject.transform;
            pedestrian.transform.localPosition = Vector3.zero;
            pedestrian.transform.localRotation = Quaternion.identity;
            onPedestrianSpawn(pedestrian);
        }
    }
    #endregion
}
