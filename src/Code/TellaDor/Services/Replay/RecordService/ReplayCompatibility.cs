/*
 * Maps each recorder ID stored in a replay file to the player type that replays it. It also holds
 * the end marker that RecordService.WriteFile appends after all recorded objects. The static
 * constructor builds the table once, and GetPlayerForRecorder only reads it after that.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services.Replay
{
	public static class ReplayCompatibility
	{
		/// <summary>
		/// Runs once, before the first call to GetPlayerForRecorder, so idToPlayer is filled before
		/// anything reads it. An exception here, such as a duplicate key in Init, surfaces as a
		/// TypeInitializationException and leaves the class unusable for the rest of the run.
		/// </summary>
		static ReplayCompatibility()
		{
			Init();
		}

		/// <summary>
		/// Keyed by the recorder ID read from the file; each value is the player type to create for
		/// that ID.
		/// </summary>
		private static Dictionary<RecorderID, Type> idToPlayer;
        
		/// <summary>
		/// Each recorder ID may appear only once, because Dictionary.Add throws ArgumentException
		/// on a duplicate key. A recorder with no entry here cannot be replayed, since the lookup
		/// below throws for its ID.
		/// </summary>
		private static void Init()
		{
			idToPlayer = new Dictionary<RecorderID, Type>();
			idToPlayer.Add(RecorderID.TRANSFORM, typeof(ReplayTransformPlayer));
			idToPlayer.Add(RecorderID.CAMERA_PIVOT, typeof(ReplayCameraPivotPlayer));
			idToPlayer.Add(RecorderID.USER_VEHICLE_WHEEL, typeof(ReplayUserVehicleWheelPlayer));
			idToPlayer.Add(RecorderID.USER_VEHICLE_WIPERS, typeof(ReplayUserVehicleWipersPlayer));
			idToPlayer.Add(RecorderID.USER_VEHICLE_GLASS, typeof(ReplayUserVehicleGlassPlayer));
			idToPlayer.Add(RecorderID.USER_VEHICLE_BELLOW, typeof(ReplayUserVehicleBellowPlayer));
			idToPlayer.Add(RecorderID.USER_VEHICLE_DOOR, typeof(ReplayUserVehicleDoorPlayer));
			idToPlayer.Add(RecorderID.USER_VEHICLE_LIGHTS, typeof(ReplayUserVehicleLightsPlayer));
			idToPlayer.Add(RecorderID.USER_VEHICLE_OPTIONAL_GAMEOBJECTS, typeof(ReplayUserVehicleOptionalGoPlayer));
			idToPlayer.Add(RecorderID.ANIMATION_ON_STAGE_PEDESTRIAN, typeof(ReplayPedestrianAnimationPlayer));
			idToPlayer.Add(RecorderID.ANIMATION_ON_STAGE_CYCLIST, typeof(ReplayCyclistAnimationPlayer));
			idToPlayer.Add(RecorderID.MATERIAL, typeof(ReplayMaterialPlayer));
			idToPlayer.Add(RecorderID.TRAFFIC_VEHICLE_LIGHTS, typeof(ReplayTrafficVehicleLightsPlayer));
			idToPlayer.Add(RecorderID.TRAFFIC_VEHICLE_WHEELS, typeof(ReplayTrafficVehicleWheelsPlayer));
			idToPlayer.Add(RecorderID.TRAFFIC_VEHICLE_PARTICLES, typeof(ReplayTrafficVehicleParticlesPlayer));
			idToPlayer.Add(RecorderID.TRAFFIC_BUS_STOPS, typeof(ReplayTrafficBusStopsPlayer));
			idToPlayer.Add(RecorderID.TRAFFIC_LIGHT, typeof(ReplayTrafficLightPlayer));
			idToPlayer.Add(RecorderID.TRAFFIC_CRASH, typeof(ReplayTrafficCrashPlayer));
			idToPlayer.Add(RecorderID.ENVIRONMENT, typeof(ReplayEnvironmentPlayer));
			idToPlayer.Add(RecorderID.VEHICLE_SKIN, typeof(ReplayVehicleSkinPlayer));
			idToPlayer.Add(RecorderID.PARTICLE_SYSTEM, typeof(ReplayParticleSystemPlayer));
            idToPlayer.Add(RecorderID.SNOWPLOW_SPRINKLER_PARTICLES, typeof(ReplaySnowplowParticleSystemPlayer));
			idToPlayer.Add(RecorderID.REARVIEWS, typeof(ReplayRearviewsPlayer));
			idToPlayer.Add(RecorderID.USER_VEHICLE_HANDLEBAR, typeof(ReplayUserVehicleHandleBar));
			idToPlayer.Add(RecorderID.SNOWPLOW_BLADES, typeof(ReplaySnowplowBladesPlayer));
			idToPlayer.Add(RecorderID.CROSSING_ENTITY, typeof(ReplayCrossingEntityPlayer));
			idToPlayer.Add(RecorderID.GRAPHIC_VEHICLE, typeof(ReplayGraphicVehiclePlayer));
			idToPlayer.Add(RecorderID.SNOWPLOW, typeof(ReplaySnowPlowPlayer));
			idToPlayer.Add(RecorderID.USER_VEHICLE_ROTARY_LIGHTS, typeof(ReplayUserVehicleRotaryLightsPlayer));
			idToPlayer.Add(RecorderID.ANIMATION_ON_STAGE_EXCAVATORTRACKS, typeof(ReplayExcavatorTracksAnimationPlayer));
			idToPlayer.Add(RecorderID.USER_VEHICLE_CHAINS, typeof(ReplayUserVehicleChainsPlayer));
			idToPlayer.Add(RecorderID.PLATES, typeof(ReplayPlatesPlayer));
			idToPlayer.Add(RecorderID.WHEELS, typeof(ReplayWheelsPivotPlayer));
			idToPlayer.Add(RecorderID.ANIMATION_ON_STAGE_PASSENGER, typeof(ReplayPassengerAnimationPlayer));
			idToPlayer.Add(RecorderID.PASSENGER_PIECES, typeof(ReplayPassengerPiecesPlayer));
			idToPlayer.Add(RecorderID.RAMP, typeof(ReplayRampPlayer));
			idToPlayer.Add(RecorderID.PASSENGER_TYPE, typeof(ReplayPassengerTypePlayer));
			idToPlayer.Add(RecorderID.PASSENGER_ACTIVE, typeof(ReplayPassengerActivePlayer));
			idToPlayer.Add(RecorderID.OPTIONAL_CARGO, typeof(ReplayOptionalCargoPlayer));
			idToPlayer.Add(RecorderID.ATTACH_TO_GRAPHIC_VEHICLE, typeof(ReplayAttachToGraphicVehiclePlayer));
			idToPlayer.Add(RecorderID.DEFORMABLEMESH, typeof(ReplayDeformableMeshPlayer));
			idToPlayer.Add(RecorderID.DUMPER_TRANSFORMS, typeof(ReplayDumperPlayer));
			idToPlayer.Add(RecorderID.EXCAVATOR_TRANSFORMS, typeof(ReplayExcavatorPlayer));
			idToPlayer.Add(RecorderID.WHEELLOADER_TRANSFORMS, typeof(ReplayWheelLoaderPlayer));
			idToPlayer.Add(RecorderID.SAND_CARGO_ANIMATION, typeof(ReplaySandCargoAnimationPlayer));
		}

		/// <summary>
		/// Uses the dictionary indexer, so an ID with no entry throws KeyNotFoundException instead
		/// of returning null.
		/// </summary>
		public static Type GetPlayerForRecorder(RecorderID recorder)
		{
			return idToPlayer[recorder];
		}
        
		/// <summary>
		/// Written with BinaryWriter.Write(string), so it is stored with a length prefix and must
		/// be read back as a string.
		/// </summary>
		public const string EndOfFile = "@EF";
	}
}
