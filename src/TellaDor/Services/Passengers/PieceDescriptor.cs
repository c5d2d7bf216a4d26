using UnityEngine;

// A piece of a passenger's dress (a hair or a shirt prefab): which kind of piece it is and which gender it fits.
namespace TellaDor.Services.Passengers
{
	public class PieceDescriptor : MonoBehaviour
	{
		[SerializeField]
		public PieceType _pieceType;

		[SerializeField]
		public GenderType _genderType;
	}
}
