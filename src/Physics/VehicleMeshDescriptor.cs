/*
 * Swaps one material slot on the vehicle's main skinned mesh to match a skin picked by id.
 * Validation runs the base check first. When skins exist, it then requires unique ids, indices
 * within the mesh's material count that are all equal, and non-null materials. It stops at the
 * first failure, with its message left in ValidateMsg.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VehicleMeshDescriptor : BaseVehicleDescriptor
{
	[NotNull]
	public SkinnedMeshRenderer mainSkinnedMesh;
	public List<Skin> skins;
	public Skin CurrentSkin;

	public void SetSkinById(Skin.Id id)
	{
		// Skin is a class, so an unknown id yields null, which clears CurrentSkin and leaves the
		// mesh unchanged.
		CurrentSkin = skins.FirstOrDefault(s => s.id == id);
		if (ObjectUtil.IsNull (CurrentSkin)) return;
		ChangeSkin(CurrentSkin);
	}

	private void ChangeSkin(Skin skin)
	{
		ChangeMaterial(skin.material, skin.materialIndex);
	}

	private void ChangeMaterial(Material newMaterial, int index)
	{
		// Unity only applies a material change when the whole array is assigned back, so one slot
		// is edited in a copy and the copy is written back.
		Material[] mats = ((Material[])mainSkinnedMesh.sharedMaterials.Clone()); 
		mats[index] = newMaterial;
		mainSkinnedMesh.sharedMaterials = mats;
	}

	public override bool ValidateDescriptor()
	{

		if (!base.ValidateDescriptor())
			return false;

		// A null or empty skins list skips the skin checks and counts as valid.
		if (ObjectUtil.IsNotNull(skins) && skins.Count > 0)
		{
			if (!ValidateUniqueId())
				return false;
			if (!ValidateMaterialIndex())
				return false;
			if (!ValidateMaterialNotNull())
				return false;
		}

		ValidateMsg = "Everything ok";
		return true;
	}

	private bool ValidateUniqueId()
	{
		bool uniqueIdList =
			skins.Select(skin => skin.id).Distinct().Count() == skins.Count;

		if (!uniqueIdList)
		{
			ValidateMsg = "Duplicated Id in skin list.";
			return false;
		}

		return true;
	}

	private bool ValidateMaterialIndex()
	{
		// Example: a mesh with 3 materials rejects index 3 and reports 2 as the maximum.
		var materialCounter = mainSkinnedMesh.sharedMaterials.Length;
		bool correctMaterialIndex;
		foreach (var skin in skins)
		{
			if (skin.materialIndex >= materialCounter)
			{
				ValidateMsg = string.Format(
					"Skin with Id: {0} has a material index: {1}. Mesh {2} maximun material index is {3}.",
					skin.id, skin.materialIndex, mainSkinnedMesh.name, materialCounter - 1);
				return false;
			}
		}

		// Every skin has to target the same slot, so the count of distinct indices must be exactly
		// 1.
		correctMaterialIndex = skins.Select(skin => skin.materialIndex).Distinct().Count() == 1;
		if (!correctMaterialIndex)
		{
			ValidateMsg = "Not all the material index are equals";
			return false;
		}

		return true;
	}

	private bool ValidateMaterialNotNull()
	{
		foreach (var skin in skins)
		{
			if(skin.material == null)
			{
				ValidateMsg = "Skin Material is null in skin with Id: " + skin.id + ".";
				return false;
			}
		}

		return true;
	}

	void OnDestroy()
	{
		// Destroys the material instances the renderer's materials property returns, which Unity
		// does not free automatically.
		foreach (Material mat in mainSkinnedMesh.materials)
		{
			Destroy(mat);
		}
	}

	[System.Serializable]
	public class Skin
	{
		public enum Id
		{
			Default,
			Living,
			Dangerous,
			Divisible,
			Indivisible
		}

		public Id id;
		[NotNull]
		public Material material;

		/// <summary>
		/// The Range attribute limits only the inspector slider; ValidateMaterialIndex enforces the
		/// real bound.
		/// </summary>
		[Range(0, 5)]
		public int materialIndex;
	}
}
