using TellaDor.Services.Registry;
using UnityEngine;

/// <summary>
/// Class to simplify the managent of <see cref="UnityEngine.GameObject">GameObjects</see>
/// </summary>
public static class GameObjectUtils
{
    /// <summary>
    /// Describes what should be considered the root parent depending on the requirements.
    /// It will go up in the hierarchy looking for any parent.
    ///
    /// In case that the GameObject doesn't have any parent, it will return null.
    /// </summary>
    /// <param name="gameObject">The GameObject to find.</param>
    /// <returns>The root GameObject found. Null in any other case.</returns>
    public static GameObject FindRootParent(this GameObject gameObject)
    {
        return (ObjectUtil.IsNull(gameObject.transform.parent)) ?
            null : FindRootParentRecursive(gameObject);
    }

    private static GameObject FindRootParentRecursive(GameObject gameObject)
    {
        return (ObjectUtil.IsNull(gameObject.transform.parent)) ?
            gameObject : FindRootParentRecursive(gameObject.transform.parent.gameObject);
    }

    /// <summary>
    /// Checks if the gameObject passed by parameter is a replay object.
    /// A replay object means that this GameObject is registered as a replay object in the
    /// RegistryService.
    /// </summary>
    /// <param name="value">
    ///     The GameObject to check. Optional as might be null.
    /// </param>
    /// <returns>
    ///     True if the GameObject is registered as a replay object. False in any other case.
    /// </returns>
    public static bool IsReplayObject(this GameObject value)
    {
        if (value == null)
            return false;

        RegistrableIdentity registrableIdentity = value.GetComponent<RegistrableIdentity>();

        return ObjectUtil.IsNotNull(registrableIdentity) &&
               registrableIdentity.IsRegistredOnType(RegistryType.Replay);
    }

    /// <summary>
    /// Set the actual gameObject to replay gameObject.
    ///
    /// It will be directly added to the RegistrationService.
    /// </summary>
    /// <param name="value">The gameObject to add. Cannot be null.</param>
    public static void ToReplayGameObject(this GameObject value)
    {
        if (IsReplayObject(value))
            return;

        RegistryService.GetRegistry().Add(value, RegistryType.Replay);
    }

    /// <summary>
    /// Removes the gameObject as a replay object.
    ///
    /// It will be directly removed from the RegistrationService.
    /// </summary>
    /// <param name="value">The gameObject to remove.</param>
    public static void ToNotReplayGameObject(this GameObject value)
    {
        if (!IsReplayObject(value))
            return;

        RegistryService.GetRegistry().Remove(value, RegistryType.Replay);
    }

    /// <summary>
    /// Tries to get a component asscoaited with the gameObject with the component type.
    /// If the component isn't attached to the gameObject, it will attach the component and then return
    /// it.
    /// 
    /// This function performs a call to <see cref="GameObject.AddComponent{T}()" /> if the component is not
    /// already exist.
    /// </summary>
    /// <typeparam name="T">Component type to get or add.</typeparam>
    /// <param name="value">The gameObject that contains the component or will contain.</param>
    /// <returns>
    /// A reference to the component associated to the specified type.
    /// If the component doesn't exist, it will return the new component after add it.
    ///</returns>
    public static T GetOrAddComponent<T>(this GameObject value) where T : Component
    {
        T component = value.GetComponent<T>();
        if (ObjectUtil.IsNull(component))
            component = value.AddComponent<T>();
        return component;
    }


    /// <summary>
    /// Checks if the gameObject has a component asscoaited to the specified type
    /// attached.
    /// </summary>
    /// <typeparam name="T">Component type to get or add.</typeparam>
    /// <param name="value">The gameObject that contains the component or will contain.</param>
    /// <returns>
    /// If true the component exists either false the component doesn't exist.
    ///</returns>
    public static bool HasComponent<T>(this GameObject value) where T : Component
    {
        return ObjectUtil.IsNotNull(value.GetComponent<T>());
    }

    /// <summary>
    /// Deletes the component associated to the specified type attached to the gameObject if
    /// the component exists.
    /// </summary>
    /// <typeparam name="T">Component type to delete.</typeparam>
    /// <param name="value">The gameObject that contains the component or will contain.</param>
    public static void RemoveComponent<T>(this GameObject value) where T : Component
    {
        if (HasComponent<T>(value))
            GameObject.DestroyImmediate(value.GetComponent<T>(), true);
    }
}
