// The project's error codes of the traffic vehicle factory service: what failed (reported as the error group) and
// how serious it is (reported as the code).
public enum EServiceInitializationResult
{
    ErrorDuplicatedService = ErrorCodes.GROUP_SERVICES
}

public enum TrafficVehicleFactoryServiceErrors
{
    TrafficVehiclesInstanceFailed = ErrorCodes.GROUP_TRAFFIC
}

public enum ErrorSeverity
{
    Mild = 1,
    Severe = 2
}
