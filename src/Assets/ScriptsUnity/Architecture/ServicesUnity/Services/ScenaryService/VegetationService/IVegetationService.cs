using AwesomeTechnologies.Vegetation.PersistentStorage;
using AwesomeTechnologies.VegetationStudio;
using AwesomeTechnologies.VegetationSystem;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.SceneryService;
using TellaDor.Services.VR;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using static TellaDor.Services.SceneryService.VegetationSetting;

// The project's IVegetationService: the public surface of VegetationService, which implements it, plus ISceneService.
public interface IVegetationService : ISceneService
{
    void UpdateVegetation();
    void AddCamera(Camera camera);
    void RemoveCamera(Camera camera);
    void UpdateVegetationDistances(VegetationDistance vd);
    void UpdateVegetationDistances(float vegetationDist, float treeDist, float billboardDist);
    void UpdateVegetationDensity(VegetationDensity vd);
    void UpdateVegetationDensity(float treeDens, float plantDens, float grassDens);
}
