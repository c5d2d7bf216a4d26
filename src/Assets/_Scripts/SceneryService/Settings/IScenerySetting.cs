using UnityEngine;

// The project's IScenerySetting: the public surface of ScenerySetting, which implements it.
namespace TellaDor.Services.SceneryService
{
    public interface IScenerySetting
    {
    }
}
