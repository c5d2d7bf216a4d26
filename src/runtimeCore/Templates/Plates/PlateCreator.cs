/*
 * Creates one plate object per transform pivot in its descriptor. It then sets each plate
 * renderer's shader offset and random values through a property block.
 */
using System.Collections.Generic;
using TellaDor.SimulatorModes;
using UnityEngine;

public class PlateCreator : DescriptorCreators<PlateDescriptor, PlateCreator>, IDescriptorCreators
{
    private List<GameObject> _gos = new List<GameObject>();
    private const int MaxPos = 10;
    private int _positionX = 1;

    public override void CreateGOs(Mode mode)
    {
        _gos.Clear();

        // Int Range excludes the max, so this gives 0 to 9. All pivots with random position
        // enabled share this one value.
        int rndPos = UnityEngine.Random.Range(0, MaxPos);
        for (int i = 0; i < Descriptor.TransformPivots.Count; ++i)
        {
            if (Descriptor.TransformPivots[i].RandomPositionEnable)
                Descriptor.TransformPivots[i].ObjectPositionY = rndPos;

            var par = Descriptor.TransformPivots[i];
            _gos.Add(GameObject.Instantiate(Descriptor.GosToInstiantate[par.GoToInstantiate],
                par.TransformPivot));
        }

        SetSettings();
    }

    /// <summary>
    /// Must run after CreateGOs, because _gos[i] has to match pivot i. _positionX stays 1 here, so
    /// _RandomValue is (1, ObjectPositionY).
    /// </summary>
    public void SetSettings()
    {
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        for (int i = 0; i < Descriptor.TransformPivots.Count; ++i)
        {
            Renderer r = _gos[i].GetComponent<Renderer>();
            if (r)
            {
                // One block is reused, and it is reloaded from each renderer before being changed.
                r.GetPropertyBlock(mpb);
                mpb.SetVector("_Offset", PlateDescriptor.OffsetTextures.OffsetY[Descriptor.Column]);
                mpb.SetVector("_RandomValue", new Vector2(_positionX, Descriptor.TransformPivots[i].ObjectPositionY));
                r.SetPropertyBlock(mpb);
            }
        }
    }
}
