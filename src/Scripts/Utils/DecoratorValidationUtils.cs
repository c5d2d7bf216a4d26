/*
 * Lets components mark required fields with NotNull and then reports which of those fields hold
 * null, using reflection. Validate gathers every IValidation component under a GameObject and
 * passes each ValidationInfo result on for feedback. ValidationInfo holds a pass or fail flag, a
 * message and an optional GameObject.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
/// <summary>
/// Fields only, at most once per field; GetFields below also finds it when it is inherited.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class NotNullAttribute : Attribute
{
}
public class ValidationInfo
{
	public bool isValid;
	public string validationMsg;
	public GameObject gameObject;
	public ValidationInfo(bool isValid, string validationMsg)
	{
		this.isValid = isValid;
		this.validationMsg = validationMsg;
		this.gameObject = null;
	}
	public ValidationInfo(bool isValid, string validationMsg, GameObject gameObject)
	{
		this.isValid = isValid;
		this.validationMsg = validationMsg;
		this.gameObject = gameObject;
	}
}
public static class ValidationUtils
{
	public static void Validate(GameObject instance)
	{
		// Passing true includes inactive children, and the root's own components are included too;
		// OfType keeps only IValidation implementers.
		var validationComponents = instance.GetComponentsInChildren<Component>(true).OfType<IValidation>().ToList();
		foreach (var validationComponent in validationComponents)
		{
			var info = validationComponent.Validate();
			ValidationErrorEditorFeedback(info);
		}
		validationComponents.Clear();
	}
	private static void ValidationErrorEditorFeedback(ValidationInfo info)
	{
	}
	/// <summary>
	/// Returns true if any marked field is null, and adds one line per null field to validateMsg,
	/// e.g. "\t[ target ]  in [ Door ] is null\n".
	/// </summary>
	public static bool AreThereNullFields(object obj, out string validateMsg)
	{
		validateMsg = string.Empty;
		bool nullFieldFound = false;
		
		var thisType = obj.GetType();
		var fields = GetFields(thisType);
		foreach (var fieldInfo in fields)
		{
			if (IsNull(fieldInfo, obj))
			{
				string errorMsg = string.Format("\t[ {0} ]  in [ {1} ] is null\n", fieldInfo.Name, thisType.Name);
				validateMsg += errorMsg;
				nullFieldFound = true;
			}
		}

		return nullFieldFound;
	}
	private static List<FieldInfo> GetFields(Type type)
	{
		// Only instance fields are checked, and static fields are skipped even when marked.
		var allFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		Func<FieldInfo, bool> predicate = field => field.GetCustomAttributes(typeof(NotNullAttribute), true).Any();
		return (type.GetFields(allFlags)).ToList().Where(predicate).ToList();
	}
	private static bool IsNull(FieldInfo fieldInfo, object obj)
	{
		var value = fieldInfo.GetValue(obj);
		return ObjectUtil.IsNull(value);
	}
}
