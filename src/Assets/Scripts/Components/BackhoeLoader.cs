/*
 * Coordinates a vehicle that has both a front loader arm and a rear excavator arm, so that only
 * one arm takes input at a time. The factory builds it only when both interior components are
 * found. Construction finds the cargo manager and the two cargo anchors, orders the anchors front
 * to back, and disables the rear arm. Changing the seat position swaps which arm is enabled and
 * moves the cargo manager from one anchor to the other.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

namespace VehicleDynamics
{

	public class BackhoeLoader : IBackhoeLoader
	{
		/// <summary>
		/// Starts at the enum default, front, so a first SetSeatPosition(front) does nothing.
		/// </summary>
		private SeatPositionType seatPosition;
		private IWheelLoader frontArm;
		private IExcavator backArm;
		private CargoAnchorSwitcher frontCargoAnchor;
		private CargoAnchorSwitcher backCargoAnchor;
		private CargoManager cargoManager;

		public static BackhoeLoader CreateIfBackhoeLoader(Vehicle v)
		{
			IWheelLoader frontArm = v.GetInteriorComponent<IWheelLoader>();
			IExcavator backArm = v.GetInteriorComponent<IExcavator>();
			// Returns null unless both an IWheelLoader and an IExcavator are present in the
			// interior.
			if (frontArm != null && backArm != null)
			{
				return new BackhoeLoader (v, frontArm, backArm);
			}
			else
			return null;
		}

		private Vehicle vehicle;
		private BackhoeLoader(Vehicle v, IWheelLoader frontArm, IExcavator backArm)
		{
			vehicle = v;
			this.frontArm = frontArm;
			this.backArm = backArm;
			cargoManager = v.GetComponentInChildren<CargoManager>();
			FindCargoAndAnchors(v);
			backArm.Enabled = false;
		}

		private void FindCargoAndAnchors(Vehicle v)
		{
			cargoManager = v.GetComponentInChildren<CargoManager>();
			var anchors = v.GetComponentsInChildren<CargoAnchorSwitcher>();
			// Exactly two anchors are expected; after sorting, index 0 is the front anchor and
			// index 1 the back one.
			Assert.IsTrue(anchors.Length == 2);
			Array.Sort(anchors, SortCargoAnchorSwitcher);
			frontCargoAnchor = anchors[0];
			backCargoAnchor = anchors[1];
		}

		/// <summary>
		/// Orders anchors by descending z in the vehicle's local frame, so the anchor farthest
		/// forward sorts first; e.g. z=1.4 against z=-2.0 returns -1, which puts the 1.4 anchor at
		/// index 0.
		/// </summary>
		private int SortCargoAnchorSwitcher(CargoAnchorSwitcher a, CargoAnchorSwitcher b)
		{
			float z1 = vehicle.transform.InverseTransformPoint(a.transform.position).z;
			float z2 = vehicle.transform.InverseTransformPoint(b.transform.position).z;
			if(z1 > z2)
				return -1;
			else
				return 1;
		}

		public SeatPositionType SeatPosition
		{
			get
			{
				return seatPosition;
			}
		}

		public void SetSeatPosition(SeatPositionType position)
		{
			// Repeating the current position is ignored, so the arms and anchors change only on a
			// real switch.
			if (seatPosition != position)
			{
				switch (position)
				{
					case SeatPositionType.front:
						frontArm.ArmEnabled = true;
						backArm.Enabled = false;
						SetFrontCargoAnchor();
						break;
					case SeatPositionType.back:
						frontArm.ArmEnabled = false;
						backArm.Enabled = true;
						SetBackCargoAnchor();
						break;
				}


				seatPosition = position;
			}
		}

		private void SetFrontCargoAnchor()
		{
			SwitchCargoAnchor(frontCargoAnchor, backCargoAnchor);
		}

		private void SetBackCargoAnchor()
		{
			SwitchCargoAnchor(backCargoAnchor, frontCargoAnchor);
		}

		private void SwitchCargoAnchor(CargoAnchorSwitcher newAnchor, CargoAnchorSwitcher anchorToBeReleased)
		{
			// The outgoing anchor releases the cargo manager before the incoming anchor takes it.
			anchorToBeReleased.Release(cargoManager);
			newAnchor.Anchor(cargoManager);
		}

		public enum SeatPositionType
		{
			front, back
		}
	}
}
