using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Serialization;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;
using TellaDor.Services.Simfleet;
using UnityEngine;
using Zenject;

// The project's ISimFleetService: the public surface of SimFleetService, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface ISimFleetService : IGlobalService
    {
        event SimFleetOperationResult OnCheckSimResult;
        event SimFleetOperationResult OnHWIdResult;
        event SimFleetOperationResult OnSerialNumberResult;
        string HWID { get; }
        string SerialNumber { get; }
        string IP { get; }
        string CheckSimSerialNumber { get; }
        void SynchronousValidateSystem();
        void AsynchronousValidateSystem();
        ContextParamKeys.AuthenticationType GetAuthenticationType();
    }
}
