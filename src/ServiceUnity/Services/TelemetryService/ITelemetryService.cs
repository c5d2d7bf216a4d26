using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

// The project's ITelemetryService: the public surface of ReplayTelemetryService, which implements it, plus ISceneService.
public interface ITelemetryService : ISceneService
{
    float GetValue(TelemetryId id);
    bool TryGetValue(TelemetryId id, out float value);
    bool ContainsId(TelemetryId id);
    bool ExistsTelemetryInfo();
}
