using SMKCerberusSRA.Net;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;

// The project's ICerberus: the public surface of Cerberus, which implements it.
namespace TellaDor.Services
{
    public interface ICerberus
    {
        string CheckSim(string request);
        string GetHWID();
        string GetSerial();
        bool isOK(int errorCode);
        bool isOKNoActive(int errorCode);
        string GetStrParameter(string key);
        bool GetBoolParameter(string key);
        int GetIntParameter(string key);
        string GetReturnMessagefromCHECKSIM();
        string GetHWIDfromHWID();
        string GetReturnMessagefromHWID();
        string GetSerialNumberfromSerialNumber();
        string GetReturnMessagefromSerialNumber();
        int ReadCheckSimResponse(string response);
        int ReadGetSerialNumberResponse(string response);
        int ReadGetHWIDResponse(string response);
        string WriteCheckSimRequest();
        ContextParamKeys.AuthenticationType GetAuthenticationType();
        bool isBatch();
        bool IsExecutionAllowed();
        bool IsUpdateAllowed();
    }
}
