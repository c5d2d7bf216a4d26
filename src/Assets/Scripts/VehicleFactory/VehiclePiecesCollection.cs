/*
 * Holds the serialized lists of piece collections for user vehicles, motor vehicles and trailers.
 * It resolves one entry by its numeric id for the factory service.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VehicleFactory
{
	public class VehiclePiecesCollection : MonoBehaviour
	{
		/// <summary>
		/// Filled through Unity serialization; the public properties expose the same lists for
		/// replacement.
		/// </summary>
		[SerializeField] List<UserVehiclePieceCollection> userVehicles;
		[SerializeField] List<MotorVehiclePieceCollection> motorVehicles;
		[SerializeField] List<TrailerPieceCollection> trailers;

		public List<UserVehiclePieceCollection> UserVehicles { get => userVehicles; set => userVehicles = value; }
		public List<MotorVehiclePieceCollection> MotorVehicles { get => motorVehicles; set => motorVehicles = value; }
		public List<TrailerPieceCollection> Trailers { get => trailers; set => trailers = value; }

		public UserVehiclePieceCollection GetUserVehiclePieceCollection(int id) =>
			GetPieceCollectionById(userVehicles, id);
		public MotorVehiclePieceCollection GetMotorVehiclePieceCollection(int id) =>
			GetPieceCollectionById(motorVehicles, id);
		public TrailerPieceCollection GetTrailerPieceCollection(int id) =>
			GetPieceCollectionById(trailers, id);
		
		/// <summary>
		/// Returns the first entry whose id matches, so later duplicates are ignored; a missing id
		/// or an empty list makes First throw InvalidOperationException.
		/// </summary>
		private T GetPieceCollectionById<T>(List<T> pieceCollections, int id) where T : BaseVehiclePieceCollection =>
			pieceCollections.First<T>(element => element.id == id);
	}
}
