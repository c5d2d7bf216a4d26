using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;

// The project's licence and hardware-id calls to Cerberus as web-service transactions (SimFleetService runs them):
// the hardware id, the serial number and the check of the simulator. Each call goes to the Cerberus checker on a
// thread; its reply is parsed by Cerberus and answered as a WSResult. There are no fake replies and the calls
// cannot be disabled. A check-sim result is an error unless Cerberus accepts its return code AND the licence is
// ACTIVE (Cerberus.isOK); the id calls only need an accepted return code.
public abstract class CerberusWS : WS
{
    protected readonly ICerberus cerberus;
    protected readonly ErrorResolver errorresolver;

    protected CerberusWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration)
        : base()
    {
        this.cerberus = cerberus;
        this.errorresolver = errorresolver;
        Configuration = configuration;
    }

    protected override void Init() { }

    protected override bool IsEnabled() { return true; }

    protected override string GetFakeRequestKey() { return string.Empty; }

    protected override string GetFakeResponseKey() { return string.Empty; }

    protected override bool CallInThread() { return true; }

    protected override string RequestSummary() { return GetType().Name + " request"; }

    protected override string ResponseSummary() { return GetType().Name + " response"; }

    protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        ErrorDescriptor error = errorresolver.GetErrorDescriptor(ErrorCodes.GROUP_CERBERUS, internalErrorCode, internalErrorMessage);
        groupErrorCode = error.GroupCode.ToString();
        errorCode = error.ErrorCode.ToString();
        errorMessage = error.ErrorMessage;
        hasToInterrupt = true;
    }
}

public class GetHWIDWS : CerberusWS
{
    public GetHWIDWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration)
        : base(cerberus, errorresolver, configuration) { }

    protected override string WriteRequest() { return "<GET_HWID/>"; }

    protected override string Request(string request) { return cerberus.GetHWID(); }

    protected override WSResult ReadResponse(string response)
    {
        int code = cerberus.ReadGetHWIDResponse(response);
        return new WSResult(code, cerberus.GetReturnMessagefromHWID(), this);
    }

    protected override int ErrorOffset() { return 5700; }

    public override bool IsError(int errorCode) { return !cerberus.isOKNoActive(errorCode); }
}

public class GetSerialNumberWS : CerberusWS
{
    public GetSerialNumberWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration)
        : base(cerberus, errorresolver, configuration) { }

    protected override string WriteRequest() { return "<GET_SERIAL_NUMBER/>"; }

    protected override string Request(string request) { return cerberus.GetSerial(); }

    protected override WSResult ReadResponse(string response)
    {
        int code = cerberus.ReadGetSerialNumberResponse(response);
        return new WSResult(code, cerberus.GetReturnMessagefromSerialNumber(), this);
    }

    protected override int ErrorOffset() { return 5800; }

    public override bool IsError(int errorCode) { return !cerberus.isOKNoActive(errorCode); }
}

public class CheckSimWS : CerberusWS
{
    public CheckSimWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration)
        : base(cerberus, errorresolver, configuration) { }

    protected override string WriteRequest() { return cerberus.WriteCheckSimRequest(); }

    protected override string Request(string request) { return cerberus.CheckSim(request); }

    protected override WSResult ReadResponse(string response)
    {
        int code = cerberus.ReadCheckSimResponse(response);
        return new WSResult(code, cerberus.GetReturnMessagefromCHECKSIM(), this);
    }

    protected override int ErrorOffset() { return 5600; }

    public override bool IsError(int errorCode) { return !cerberus.isOK(errorCode); }
}

namespace TellaDor.Services
{
    /// <summary>The result of one SimFleet (Cerberus) call, raised by SimFleetService.</summary>
    public delegate void SimFleetOperationResult(WSResult result);
}
