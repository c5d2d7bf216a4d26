/*
 * On state entry, gets a scenario name that depends on the simulator mode, loads that scenario's
 * occlusion scene bundle, reports the scene to the network service and finishes. Simulation mode
 * reads the name from the exercise parameters. Replay mode reads it from the replay session
 * header. Instructor mode asks the remote host over UDP and waits in OnUpdate for the reply.
 */
using System;
using HutongGames.PlayMaker;
using TellaDor.Exceptions;
using TellaDor.Services.Replay;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;

[ActionCategory("SMK Configuration")]
public class SetOcclusionScene : FsmStateAction
{
	/// <summary>
	/// Static, so it is shared by all instances; it holds the bundle to unload before the next
	/// load, or the fallback name SimulationScene.
	/// </summary>
	private static string lastOclusionScene = string.Empty;

    [Zenject.Inject] private INetworkService netService;
	[Zenject.Inject] private IBundleService bundleService;
	[Zenject.Inject] private IContextService contextService;
	[Zenject.Inject] private ISimulatorModes mode;
    [Zenject.Inject] private ReplayFileManager replayFileManager;

    public FsmString simulationSceneName;


    public override void OnEnter()
	{
		base.OnEnter();

        var sceneName = String.Empty;

        if (mode.IsSimulationMode())
        {
            contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out sceneName);
			SetScene(sceneName);
        }

        if (mode.IsInstructorMode())
        {
            // OnUdpReceived fills sceneFromNet, and OnUpdate applies it on a later frame once it
            // is non-empty.
            waitForNet = true;
            sceneFromNet = String.Empty;

            netService.OnUdpMessageReceived += OnUdpReceived;
            netService.SendUdpMessage("SCENARIO", contextService.GetVariableValue<string>("Remote_IP"));
        }

        if (mode.IsReplayMode())
        {
            SessionInfo sessionInfo = new SessionInfo();
            if(ObjectUtil.IsNull(replayFileManager.Session))
                replayFileManager.ReadHeaderAndClose(contextService.GetVariableValue<string>("ReplayFilePath"), out sessionInfo);
            else
                sessionInfo = replayFileManager.Session;

            SetScene(sessionInfo.Scenery);
        }
	}

    private bool waitForNet = false;
    private string sceneFromNet = string.Empty;

    public override void OnUpdate()
    {
        if (!waitForNet) return;
        if (string.IsNullOrEmpty(sceneFromNet)) return;
        waitForNet = false;
		
		SetScene(sceneFromNet);
		
		sceneFromNet = string.Empty;
	}

    private void OnUdpReceived(string msg, string ip)
    {
        netService.OnUdpMessageReceived -= OnUdpReceived;
        sceneFromNet = msg;
    }

	private void SetScene(string sceneName)
	{
		if (!string.IsNullOrEmpty(lastOclusionScene)) bundleService.UnloadSceneBundle(lastOclusionScene);

		string[] names = bundleService.GetLocalizatedScenes(sceneName, LoadFromSource.Bundle);

		foreach (string name in names)
		{
			// The first localized scene whose lowercase name contains _oc is used; its load
			// completes through the OnSceneLoaded callback.
			if (name.ToLowerInvariant().Contains("_oc"))
			{
				lastOclusionScene = name;
				bundleService.LoadSceneBundle(name, OnSceneLoaded);
				return;
			}
		}

		// With no occlusion scene, the fallback name is recorded and completion runs at once.
		lastOclusionScene = "SimulationScene";

		OnSceneLoaded();
	}

	private void OnSceneLoaded()
	{
		netService.SetSimulationScene(lastOclusionScene);
        if (mode.IsReplayMode()) simulationSceneName.Value = lastOclusionScene;
        Finish();
	}
}
