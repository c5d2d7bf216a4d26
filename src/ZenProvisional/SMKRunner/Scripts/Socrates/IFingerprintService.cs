using System;
using System.Diagnostics;
using System.IO;
using TellaDor.Log;
using TellaDor.Services;
using Zenject;

// The project's IFingerprintService: the public surface of NitgenFingerprintService, which implements it, plus IGlobalService.
public interface IFingerprintService : IGlobalService
{
    string SocratesFingerprint { get; }
    string ProSimuladorFingerprint { get; }
    string WSQFingerprint { get; }
    event Action<bool> IsWorkingAnswerReceived;
    event Action<bool> ReadFingerprintDone;
    void CancelRead();
    void CheckIsWorking();
    void ReadFingerPrint();
    void Tick();
}
