/*
 * Turns one object into a replay puppet and drives its players. The constructor strips physics
 * components and the vehicle-graphic sync component. It then reads recorder blocks from the file,
 * creating one player per recorder ID until END_GAMEOBJECT. FinishInitialization, Play, Pause and
 * Unpause forward to every loaded player in load order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using System;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Services.Replay
{
	public class ReplayPlayerController
	{
		public GameObject ReplayGo { get; private set; }
		private List<IReplayPlayer> players = new List<IReplayPlayer>();

		public ReplayPlayerController(GameObject replayGo, DiContainer container, BinaryReader file, int lastIndex)
		{
			ReplayGo = replayGo;
			RemovePhysics();
			RemoveNet();
			LoadGameObject(file, container, lastIndex);
		}

		private void RemovePhysics()
		{
			List<Component> components = new List<Component>();
			// Rigidbody and Collider components are removed so physics no longer acts on the
			// replayed object. Colliders are also found on inactive children.
			components.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponents<Rigidbody>().ToList<Component>()));
			components.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponentsInChildren<Rigidbody>().ToList<Component>()));
			components.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponents<Collider>().ToList<Component>()));
			components.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponentsInChildren<Collider>(true).ToList<Component>()));
			ReplayUtils.DestroyComponents(components);
		}

		private void RemoveNet()
		{
			List<Component> components = new List<Component>();
			components.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponents<AttachToVehicleGraphicSync>().ToList<Component>()));
			ReplayUtils.DestroyComponents(components);
		}

		private void LoadGameObject(BinaryReader file, DiContainer container, int lastIndex)
		{
			// Each block starts with an Int16 recorder ID. InitPlayer runs before LoadData so the
			// player has its targets before it reads. LoadData must consume exactly its own bytes,
			// or the next ID is read from the wrong place.
			for (RecorderID id = (RecorderID)file.ReadInt16(); id != RecorderID.END_GAMEOBJECT; id = (RecorderID)file.ReadInt16())
			{
				IReplayPlayer player = ReplayResolver.PlayerResolve(ReplayGo, id, container);
				player.InitPlayer();
				player.LoadData(file, lastIndex);
				players.Add(player);
			}
		}

		public void FinishInitialization()
		{
			foreach (IReplayPlayer player in players)
			{
				player.FinishInitialization();
			}
		}
		
		public void Play(int index)
		{
			foreach (IReplayPlayer player in players)
			{
				player.Play(index);
			}
		}

		public void Pause()
		{
			foreach (IReplayPlayer player in players)
			{
				player.Pause();
			}
		}
		
		public void Unpause()
		{
			foreach (IReplayPlayer player in players)
			{
				player.Unpause();
			}
		}
		
		/// <summary>
		/// Only drops the references to the players.
		/// </summary>
		public void Destroy()
		{
			players.Clear();
			players = null;
		}
	}
}
