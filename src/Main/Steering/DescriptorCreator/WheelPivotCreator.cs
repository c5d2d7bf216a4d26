/*
 * Instantiates one prefab under each pivot listed in the descriptor, then writes per-renderer
 * shader values for the instances. CreateGOs fills _gos in pivot order and SetSettings reads _gos
 * by the same index, so SetSettings must run after CreateGOs.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.SimulatorModes;

public class WheelPivotCreator : DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>, IDescriptorCreators
{
    private List<GameObject> _gos = new List<GameObject>();
    private int _positionX = 1;
    const int MaxPos = 4;

    public override void CreateGOs(Mode mode)
    {
        _gos.Clear();
        // The int overload of Random.Range excludes the maximum, so num is 0 to 3, and every pivot
        // with RandomPositionEnable gets this same value.
        int num = Random.Range(0, MaxPos);
        for (int i = 0; i < Descriptor.TransformPivots.Count; i++)
        {
            if (Descriptor.TransformPivots[i].RandomPositionEnable)
                Descriptor.TransformPivots[i].ObjectPositionY = num;

            VehicleTextureDescriptor.MyList myList = Descriptor.TransformPivots[i];
            _gos.Add(Object.Instantiate(Descriptor.GosToInstiantate[myList.GoToInstantiate], myList.TransformPivot));
        }

        SetSettings();
    }

    public void SetSettings()
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();

        for (int i = 0; i < Descriptor.TransformPivots.Count; i++)
        {
            Renderer rend = _gos[i].GetComponent<Renderer>();
            if (!rend)
                continue;

            rend.GetPropertyBlock(block);

            block.SetVector("_Offset", WheelsPivotDescriptor.OffsetTextures.OffsetY);
            // For a pivot given num 2, _RandomValue becomes (1, 2).
            block.SetVector("_RandomValue", new Vector2(_positionX, Descriptor.TransformPivots[i].ObjectPositionY));
            rend.SetPropertyBlock(block);
        }
    }
}
