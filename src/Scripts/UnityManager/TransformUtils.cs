using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Clase que administra utilidades para la manipulacion del transform y sus hijos
/// </summary>
public static class TransformUtils
{
	/*
	/// <summary>
	/// Metodo para añadir un transform a un objeto padre, en el caso de que no exista el objeto padre
	/// asigna el objeto padre definido en el nombre del gameobject
	/// </summary>
	/// <param name="tranformToAdd">Transform a anadir</param>
	/// <param name="nameGameObjectParent">nombre del gameObject padre</param>
	*/
	public static void  AddTransformTo(this Transform tranformToAdd, string nameGameObjectParent)
	{
		GameObject parentGameObject = GameObject.Find(nameGameObjectParent);

		if (ObjectUtil.IsNotNull(parentGameObject))
		{
			tranformToAdd.parent = parentGameObject.transform;
		}
		else
		{
			parentGameObject = new GameObject(nameGameObjectParent);
			parentGameObject.transform.parent = tranformToAdd.parent;
			tranformToAdd.parent = parentGameObject.transform;
		}
	}
	/*
	/// <summary>
	/// AddChild.
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="child">Child.</param>
	*/
	public static void AddChild(this Transform parent, Transform child)
	{
		child.parent = parent;
	}
	/*
	/// <summary>
	/// AddChild and resets its local rotation.
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="child">Child.</param> 
	*/
	public static void AddChildAndResetItsLocalRotation(this Transform parent, Transform child)
	{
		parent.AddChild(child);
		child.localRotation = Quaternion.identity;
	}
	/*
	/// <summary>
	/// AddChild and resets its local position and rotation.
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="child">Child.</param>
	*/
	public static void AddChildAndResetItsLocalPositionAndRotation(this Transform parent, Transform child)
	{
		parent.AddChild(child);
		child.localPosition = Vector3.zero;
		child.localRotation = Quaternion.identity;
	}
	/*
	/// <summary>
	/// Creates a child in parent with identity transform.
	/// </summary>
	/// <returns>The child.</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="name">Name.</param>
	*/
	public static Transform CreateChild(this Transform parent, string name)
	{
		Transform child = new GameObject(name).transform;
		child.SetParent(parent);
		child.localPosition = Vector3.zero;
		child.localRotation = Quaternion.identity;
		return child;
	}
	/*
	/// <summary>
	/// Copies other transform.
	/// </summary>
	/// <param name="me">Me.</param>
	/// <param name="source">Source.</param>
	*/
	public static void CopyTransform(this Transform me, Transform source)
	{
		me.position = source.position;
		me.rotation = source.rotation;
	}
	public static void CopyLocalTransform(this Transform me, Transform source)
	{
		me.localPosition = source.localPosition;
		me.localRotation = source.localRotation;
	}
	/*
	/// <summary>
	/// Finds the child by name.
	/// </summary>
	/// <returns>The child by name.</returns>
	/// <param name="value">Value.</param>
	/// <param name="name">Name.</param>
	*/
	public static Transform FindChildByName(this Transform value, string name)
	{
		Transform childTransform = value.Find(name);
		if (ObjectUtil.IsNotNull(childTransform)) return childTransform;
		
		var transformsInChild = value.GetComponentsInChildren<Transform>();
		foreach (var componentTransform in transformsInChild)
		{
			if (componentTransform.name == name) return componentTransform;
		}
		return null;
	}
	/*
	/// <summary>
	/// Finds all childs by partial name.
	/// </summary>
	/// <returns>The all childs by partial name.</returns>
	/// <param name="value">Value.</param>
	/// <param name="name">Name.</param>
	*/
	public static List<Transform> FindAllChildsByPartialName(this Transform value, string name)
	{
		return value.GetComponentsInChildren<Transform>().Where(childTransform => childTransform.name.Contains(name)).ToList();
	}
	/*
	/// <summary>
	/// Resets the transform.
	/// </summary>
	/// <param name="value">Value.</param>
	*/
	public static void ResetTransform(this Transform value)
	{
		value.position = Vector3.zero;
		value.rotation = Quaternion.identity;
	}
	/*
	/// <summary>
	/// Resets the local transform.
	/// </summary>
	/// <param name="value">Value.</param>
	*/
	public static void ResetLocalTransform(this Transform value)
	{
		value.localPosition = Vector3.zero;
		value.localRotation = Quaternion.identity;
	}
	/*
	/// <summary>
	/// Removes all childs in a gameobject
	/// </summary>
	/// <param name="t">The transform whose children are removed</param>
	*/
	public static void DestroyAllChildrens(this Transform t)
	{
		bool isPlaying = Application.isPlaying;
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			if (isPlaying)
			{
				child.SetParent(null, false);
				Object.Destroy(child.gameObject);
			}
			else Object.DestroyImmediate(child.gameObject);
		}
	}
}

public partial class ZRotationBlocker : MonoBehaviour
{
	Transform parentTransform;
	void Awake() {
		lockedRotation = transform.rotation.eulerAngles;
		parentTransform = transform.parent.transform;
	}
	void Update() {
		transform.rotation = Quaternion.Euler(lockedRotation.x, parentTransform.rotation.eulerAngles.y, lockedRotation.z);
	}
}
