/*
 * Keeps a list of transforms matched across the network. The object with authority sends each
 * listed transform's pose on every network update, and every other copy replays those poses
 * smoothly. The sender issues one command per transform and then a finish command carrying a
 * timestamp. The server relays each of these as an RPC. Receivers stage the poses in tempPackages,
 * and the finish RPC snapshots them into an InterpolationPackage that is pushed onto timeLine.
 * Update then blends between a from package and a to package: ChangePackage moves along the
 * timeline and GetStep gives the blend factor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using UnityEngine;
using UnityEngine.Networking;

public partial class TransformSync : NetAuthorityBehaviour {
	/// <summary>
	/// Max distance interpolate between positions. if you are told to travel from A to B (where distance > MaxDistance) then just jump! (to avoid long lasts while mobile interpolates at slow speed)
	/// </summary>
	const float MaxDistance = 40;
	/// <summary>
	/// Largest gap in seconds between a package and the next one that is blended normally; a wider
	/// gap makes ChangePackage restart from the objects' current poses.
	/// </summary>
	const float MaxDelay = 0.5f;

	/// <summary>
	/// Playback clock for copies without authority; it only decides when ChangePackage moves on to
	/// the next package.
	/// </summary>
	public float SyncTime { get; set; }
	[SerializeField]
	public List<SyncableTransfrom> transformsToSync = new List<SyncableTransfrom>();

	/// <summary>
	/// Received snapshots; because this is a stack, Pop returns the newest one first.
	/// </summary>
	Stack<InterpolationPackage>		timeLine = new Stack<InterpolationPackage> ();
	InterpolationPackage			fromPackage;
	InterpolationPackage			toPackage;
	/// <summary>
	/// Seconds since the current from package became active; GetStep divides it by the gap between
	/// the two packages.
	/// </summary>
	float							deltaSyncTime = 0;
	bool							interpolating = false;
	bool							initialized = false;
	/// <summary>
	/// Stays false until the first finish RPC arrives, so poses and snapshots sent before that are
	/// ignored.
	/// </summary>
	bool							newPackage = false;
	/// <summary>
	/// Playback lag in seconds, subtracted from the older package's timestamp.
	/// </summary>
	float							delay = 0.33f;

	public int PackageCount {
		get { return timeLine.Count; }
	}

	/// <summary>
	/// CancelInvoke stops every Invoke scheduled on this component.
	/// </summary>
	public void StopAutomaticSync() {
		CancelInvoke();
	}

	/// <summary>
	/// Drops null entries first, so each remaining transform gets exactly one staging slot at the
	/// same index.
	/// </summary>
	protected override void NetStart () {
		RemoveAllNulls();
		for (int i = 0; i < transformsToSync.Count; i++) {
			tempPackages.Add(default(TransformPackage));
		}
		initialized = true;
	}
	void RemoveAllNulls() {
		transformsToSync.RemoveAll(t => t.transform.IsNull());
	}

	/// <summary>
	/// The owner sends a far-off position with the respawn flag set, so remote copies jump out of
	/// sight instead of freezing where they were.
	/// </summary>
	void OnDisable() {
		if (NetService.IsConnected() && hasAuthority)
			SendUnusedPosition(Time.timeSinceLevelLoad);
	}

	protected override void NetUpdate () {
		SendTransforms(Time.timeSinceLevelLoad);
	}

	public void SendUnusedPosition(float timeStamp) {
		var pos = new Vector3(50000f, 50000f, 50000f);
		for (int i = 0; i < transformsToSync.Count; i++) {
			if (transformsToSync[i].transform.IsNull())
				continue;
			CallCmdSendTransform(i, pos, Quaternion.identity);
		}
		// tell the server to move onto the next package
		CallCmdFinishStream(timeStamp, true);
	}
	/// <summary>
	/// Index 0 is sent in world space and the others in local space. Null or inactive entries are
	/// skipped, so receivers keep their last staged pose for those indices.
	/// </summary>
	public void SendTransforms(float timeStamp, bool spawn = false) {
		for (int i = 0; i < transformsToSync.Count; i++) {
			if (transformsToSync[i].transform.IsNull() || !transformsToSync[i].transform.gameObject.activeInHierarchy)
				continue;
			CallCmdSendTransform(i, (i == 0) ? transformsToSync[i].transform.position : transformsToSync[i].transform.localPosition,  (i == 0) ? transformsToSync[i].transform.rotation : transformsToSync[i].transform.localRotation);
		}
		// tell the server to move onto the next package
		CallCmdFinishStream(timeStamp, spawn);
	}
	/// <summary>
	/// Runs on the server and only relays the pose to all clients.
	/// </summary>
	[Command(channel = 4)]
	private void CmdSendTransform(int i, Vector3 position, Quaternion rotation) {
		CallRpcReceiveTransform(i, position, rotation);
	}
	[ClientRpc(channel = 4)]
	void RpcReceiveTransform(int i, Vector3 position, Quaternion rotation) {
		// The owner already moves the real transforms, so it ignores its own echoes.
		if (!CanStartInterpolation() || hasAuthority)
			return;
		// Rejects indices outside the staging list, for example when sender and receiver hold
		// lists of different lengths.
		if (i < 0 || tempPackages.Count <= i)
			return;
		tempPackages[i] = new TransformPackage(i, position, rotation);
	}

	[Command(channel = 4)]
	private void CmdFinishStream(float timeStamp, bool spawn) {
		CallRpcFinishStream(timeStamp, spawn);
	}
	[ClientRpc(channel = 4)]
	void RpcFinishStream(float timeStamp, bool spawn) {
		if (hasAuthority)
			return;
		// The first finish after start only arms newPackage, and that snapshot is dropped.
		if (!CanStartInterpolation()) {
			newPackage = true;
			return;
		}
		var package = new InterpolationPackage();
		package.timeStamp = timeStamp;
		package.respawn = spawn;
		package.packages = new List<TransformPackage>(tempPackages); // copy package
		// StartInterpolation does nothing until at least two snapshots are stacked.
		timeLine.Push(package);
		StartInterpolation();
	}

	bool CanStartInterpolation() {
		return initialized && newPackage;
	}

	void Update() {
		if (hasAuthority)
			return;
		SyncTime += Time.deltaTime;
		deltaSyncTime += Time.deltaTime;
		Interpolate();
	}

	void StartInterpolation() {
		if (interpolating)
			return;
		// Needs two packages: the newest becomes the target and the one below it the origin.
		if (timeLine.Count < 2)
			return;
		toPackage = timeLine.Pop ();
		fromPackage = timeLine.Pop ();
		// Example: origin stamped 10.0 and target 10.1 start SyncTime at 9.67, so ChangePackage
		// moves on after about 0.43 s of Update time.
		SyncTime = fromPackage.timeStamp - delay;
		deltaSyncTime = 0;
		interpolating = true;
	}
	void ChangePackage() {
		// A positive deltaTime means playback has passed the target's timestamp.
		float deltaTime = SyncTime - toPackage.timeStamp;
		// check if at end of time line (for pop later)
		if (deltaTime > 0 && timeLine.IsEmpty()) {
			// no at the end of timeline
			interpolating = false;
		}
		else if (deltaTime > 0 && Math.Abs(timeLine.Peek().timeStamp - toPackage.timeStamp) > float.Epsilon) {
			// Carries the overshoot into the new segment so the blend does not restart from zero.
			deltaSyncTime = deltaTime;
			fromPackage = toPackage;
			toPackage = timeLine.Pop ();
			if (!timeLine.IsEmpty() && toPackage.timeStamp - fromPackage.timeStamp > MaxDelay) { // then change time so other reaches in time
				// Skips to the next older package and overwrites its poses with the objects'
				// current poses, so the copy blends from where it stands instead of snapping back.
				fromPackage = timeLine.Pop();
				SyncTime = fromPackage.timeStamp - delay;
				for (int i = 0; i < transformsToSync.Count; i++) {
					if (i == 0)
						fromPackage.packages[i] = new TransformSync.TransformPackage(i, transformsToSync[i].transform.position, transformsToSync[i].transform.rotation);
					else
						fromPackage.packages[i] = new TransformSync.TransformPackage(i, transformsToSync[i].transform.localPosition, transformsToSync[i].transform.localRotation);
				}
			}
			// Any packages left on the stack are discarded, so the next segment is built from
			// packages that arrive later.
			timeLine.Clear();
		}
	}
	float GetStep() {
		float deltaPackage = toPackage.timeStamp - fromPackage.timeStamp;
		// Example: packages 0.1 s apart with deltaSyncTime 0.05 give step 0.5, the midpoint.
		float step = deltaSyncTime / deltaPackage;
		// check if too far away, just teleport
		if (IsTooFarAway(fromPackage.packages[0].Position, toPackage.packages[0].Position) || toPackage.respawn)
			step = 1;
		return step;
	}
	void Interpolate() {
		if (!interpolating)
			return;
		// A freshly constructed package has no poses to index.
		if (fromPackage.packages.Count == 0)
			return;
		// Runs before GetStep so the step is computed for the segment actually in use.
		ChangePackage();

		float step = GetStep();
		for (int i = 0; i < transformsToSync.Count; i++) {
			if (i == 0) {
				// Vector3.Lerp and Quaternion.Slerp clamp the step to 0..1, so once the step
				// passes 1 the copy holds the target pose.
				transformsToSync[i].transform.position = Vector3.Lerp(fromPackage.packages[i].Position, toPackage.packages[i].Position, step);
				if (transformsToSync[i].syncRotation)
					transformsToSync[i].transform.rotation = Quaternion.Slerp(fromPackage.packages[i].Rotation, toPackage.packages[i].Rotation, step);
			}
			else {
				transformsToSync[i].transform.localPosition = Vector3.Lerp(fromPackage.packages[i].Position, toPackage.packages[i].Position, step);
				if (transformsToSync[i].syncRotation)
					transformsToSync[i].transform.localRotation = Quaternion.Slerp(fromPackage.packages[i].Rotation, toPackage.packages[i].Rotation, step);
			}
		}
	}

	bool IsTooFarAway(Vector3 origin, Vector3 end) {
		return Vector3.Distance(origin, end) > MaxDistance;
	}

	/// <summary>
	/// OnDestroy empties the timeline and drops it.
	/// </summary>
	void OnDestroy() {
		timeLine.Clear();
		timeLine = null;
	}

	protected override bool ShouldAddBehaviour () {
		// Any attached descriptor component or matching substring of the object name adds this
		// behaviour.
		if (base.GetComponent<VehicleMeshDescriptor>().IsNotNull() || 
			base.GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>().IsNotNull() || 
			base.GetComponent<BellowsDescriptor>().IsNotNull() ||
			base.name.Contains("Pedestrian") ||
			base.name.Contains("Crossing") ||
			base.name.Contains("TrafficCrash") ||
			base.name.Contains("Wheelchair_PF")) {
			return true;
		}
		if (base.GetComponent<TellaDor.Services.Passengers.PassengerDescriptor>().IsNotNull())
			return true;
		return false;
	}

	protected override void AddBehaviourToGameObject () {
		
		// avoid multiple sends
		var networkTransform = base.GetComponent<NetworkTransform>();
		// Passing true to DestroyImmediate also allows removal from prefab assets.
		if (networkTransform.IsNotNull())
			DestroyImmediate(networkTransform, true);
	}

	protected override void DefaultConfiguration() {
		// The object's own transform goes first, so it becomes index 0 and is synced in world
		// space, with rotation.
		sendRate = 10;
		transformsToSync.Add(new TransformSync.SyncableTransfrom(base.transform, true));
	}

	public void AddTransform(Transform t, bool interpolateRotation) {
		// Each added transform takes the next index, so sender and receivers must add transforms
		// in the same order.
		transformsToSync.Add(new TransformSync.SyncableTransfrom(t, interpolateRotation));
	}
	public void RemoveTransform(Transform t) {
		// FirstOrDefault yields null when t is not listed, and Remove then changes nothing.
		// Entries after the removed one shift down by one index.
		transformsToSync.Remove(transformsToSync.FirstOrDefault(p => p.transform == t));
		// With no transforms left to sync, the component destroys itself.
		if (!transformsToSync.Any()) {
			// removed all childs
			// now remove thyself
			DestroyImmediate(this, true);
		}
	}
	public void RemoveBaseTransform() {
		RemoveTransform(base.transform);
	}

	#region Nested classes

	partial class InterpolationPackage {
		public float timeStamp;
		public bool respawn;

		/// <summary>
		/// Starts with an empty pose list, which Interpolate treats as not ready.
		/// </summary>
		public InterpolationPackage() {
			this.timeStamp = 0;
			this.packages = new List<TransformPackage>();
		}
	}
	#endregion

	#region Parameter classes
	[Serializable]
	public class SyncableTransfrom {
		public bool syncRotation;
		public Transform transform;

		public SyncableTransfrom(Transform transform, bool syncRotation) {
			this.syncRotation = syncRotation;
			this.transform = transform;
		}
	}
	#endregion


	#region CustomMonoBehaviour
	void UNetVersion () {}
#pragma warning disable 114
	/// <summary>
	/// IDs that tie each command and RPC to its handler; the static constructor sets and registers
	/// them.
	/// </summary>
	static int kCmdCmdSendTransform;
	static int kCmdCmdFinishStream;
	static int kRpcRpcReceiveTransform;
	static int kRpcRpcFinishStream;
	/// <summary>
	/// This class adds no state of its own, so the result comes from the base class alone.
	/// </summary>
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
		bool flag = false;
		bool result = base.OnSerialize(writer, forceAll) || flag;
		return result;
	}
	public override void OnDeserialize (NetworkReader reader, bool initialState) {
		base.OnDeserialize(reader, initialState);
	}
	/// <summary>
	/// Reads the arguments in the order CallCmdSendTransform wrote them.
	/// </summary>
	protected static void InvokeCmdCmdSendTransform (NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkServer.active) {
			Debug.LogError("Command CmdSendTransform called on client.");
			return;
		}
		((TransformSync)obj).CmdSendTransform((int)reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadQuaternion());
	}

	protected static void InvokeCmdCmdFinishStream (NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkServer.active) {
			Debug.LogError("Command CmdFinishStream called on client.");
			return;
		}
		((TransformSync)obj).CmdFinishStream(reader.ReadSingle(), reader.ReadBoolean());
	}

	/// <summary>
	/// On a host the command runs directly. A remote client instead writes a header, the command
	/// ID, the netId and the arguments, then sends them on channel 4.
	/// </summary>
	public void CallCmdSendTransform (int i, Vector3 position, Quaternion rotation) {
		if (!NetworkClient.active) {
			Debug.LogError("Command function CmdSendTransform called on server.");
			return;
		}
		if (isServer) {
			CmdSendTransform(i, position, rotation);
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)5);
		writer.WritePackedUInt32((uint)kCmdCmdSendTransform);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		writer.WritePackedUInt32((uint)i);
		writer.Write(position);
		writer.Write(rotation);
		SendCommandInternal(writer, 4, "CmdSendTransform");
	}

	public void CallCmdFinishStream (float timeStamp, bool spawn) {
		if (!NetworkClient.active) {
			Debug.LogError("Command function CmdFinishStream called on server.");
			return;
		}
		if (isServer) {
			CmdFinishStream(timeStamp, spawn);
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)5);
		writer.WritePackedUInt32((uint)kCmdCmdFinishStream);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		writer.Write(timeStamp);
		writer.Write(spawn);
		SendCommandInternal(writer, 4, "CmdFinishStream");
	}

	/// <summary>
	/// Reads the arguments in the order CallRpcReceiveTransform wrote them.
	/// </summary>
	protected static void InvokeRpcRpcReceiveTransform (NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkClient.active) {
			Debug.LogError("RPC RpcReceiveTransform called on server.");
			return;
		}
		((TransformSync)obj).RpcReceiveTransform((int)reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadQuaternion());
	}

	protected static void InvokeRpcRpcFinishStream (NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkClient.active) {
			Debug.LogError("RPC RpcFinishStream called on server.");
			return;
		}
		((TransformSync)obj).RpcFinishStream(reader.ReadSingle(), reader.ReadBoolean());
	}

	/// <summary>
	/// Server only; writes the argument layout that InvokeRpcRpcReceiveTransform reads.
	/// </summary>
	public void CallRpcReceiveTransform (int i, Vector3 position, Quaternion rotation) {
		if (!NetworkServer.active) {
			Debug.LogError("RPC Function RpcReceiveTransform called on client.");
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)2);
		writer.WritePackedUInt32((uint)kRpcRpcReceiveTransform);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		writer.WritePackedUInt32((uint)i);
		writer.Write(position);
		writer.Write(rotation);
		SendRPCInternal(writer, 4, "RpcReceiveTransform");
	}

	/// <summary>
	/// Server only; its layout matches what InvokeRpcRpcFinishStream reads.
	/// </summary>
	public void CallRpcFinishStream (float timeStamp, bool spawn) {
		if (!NetworkServer.active) {
			Debug.LogError("RPC Function RpcFinishStream called on client.");
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)2);
		writer.WritePackedUInt32((uint)kRpcRpcFinishStream);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		writer.Write(timeStamp);
		writer.Write(spawn);
		SendRPCInternal(writer, 4, "RpcFinishStream");
	}

	/// <summary>
	/// Registers each handler under its ID when the type is first used, so incoming messages reach
	/// the right method.
	/// </summary>
	static TransformSync () {
		kCmdCmdSendTransform = 668792253;
		NetworkBehaviour.RegisterCommandDelegate(typeof(TransformSync), kCmdCmdSendTransform, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSendTransform));
		kCmdCmdFinishStream = 966855130;
		NetworkBehaviour.RegisterCommandDelegate(typeof(TransformSync), kCmdCmdFinishStream, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdFinishStream));
		kRpcRpcReceiveTransform = 1912164358;
		NetworkBehaviour.RegisterRpcDelegate(typeof(TransformSync), kRpcRpcReceiveTransform, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcReceiveTransform));
		kRpcRpcFinishStream = 1050287280;
		NetworkBehaviour.RegisterRpcDelegate(typeof(TransformSync), kRpcRpcFinishStream, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcFinishStream));
		NetworkCRC.RegisterBehaviour("TransformSync", 0);
	}
#pragma warning restore 114
	#endregion

}
