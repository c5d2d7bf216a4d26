using PathFinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

// The project's IStopRequest: the public surface of PassengersSection, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IStopRequest
    {
        void RequestStop();
        void ClearRequest();
        bool IsStopRequested { get; }
    }
}
