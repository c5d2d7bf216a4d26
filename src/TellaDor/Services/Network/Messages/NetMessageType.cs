// The project's network message types, sent as the UNet message id (short). They start above UNet's own ids.
namespace TellaDor.Services.Network.Messages
{
    public enum NetMessageType : short
    {
        BOARD_PASSENGERS = 100,
        CLIENT_NOT_READY = 101,
        // The first client ready step (NetInitializeFirstStepPlugin) is the message the host answers by setting the client not
        // ready (NetworkMessageService.OnClientNotReady) until its second step readies it again.
        CLIENT_READY_FIRST = CLIENT_NOT_READY,
        CLIENT_REQUESTING_SESSION_TIME = 103,
        DESTROY_REQUEST = 104,
        EXERCISE_PARAMETERS = 105,
        EXERCISE_PARAMETERS_REQUEST = 106,
        INFRACTION_EVENT = 107,
        PIECES_PASSENGERS_REQUEST = 108,
        PIECES_PASSENGERS_RESPONSE = 109,
        PI_ERROR = 110,
        PI_EVENT = 111,
        PI_LEAVING_SESSION = 112,
        PI_SPAWNDISTANCE = 113,
        RELEASE_PASSENGERS = 114,
        REPAIR_FAILURE = 115,
        REPAIR_FAILURES = 116,
        SESSIONTIME_REQUEST = 117,
        SESSIONTIME_RESPONSE = 118,
        SPAWN_REQUEST = 119,
        SPAWN_RESPONSE = 120,
        SnowPlowChangeFloatingMode = 121,
        TELEMETRY = 122,
        TELEMETRY_REQUEST = 123,
        TELEMETRY_UPDATE_VALUE = 124,
        TRAFFICLIGHT_INFO = 125,
        TRAFFICLIGHT_REQUEST = 126,
        UNBOARD_PASSENGERS = 127,
        UNLOAD_CARGO = 128,
        VEHICLE_CAMERA_PIVOTS = 129,
        VEHICLE_INFO = 130,
        VEHICLE_TRANSFORM_SYNCS = 131,
        CLIENT_LEAVING = 132,
        CLOSING_PI = 133,
        DEFORMABLE_MESH_TILE = 134
    }
}
