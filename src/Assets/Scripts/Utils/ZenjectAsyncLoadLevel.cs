using System;
using System.Collections;
using System.Collections.Generic;
using Zenject;
using ModestTree;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ZenjectAsyncLoadLevel
{
    public static IEnumerator LoadScene(string levelName, bool isAdditive, Action<DiContainer> preBindings, Action<DiContainer> postBindings)
    {
        Assert.That(Application.CanStreamedLevelBeLoaded(levelName),
            "Unable to load level '{0}'", levelName);

        // SceneContext reads these static hooks while the loaded scene installs its bindings.
        SceneContext.ExtraBindingsInstallMethod = preBindings;
        SceneContext.ExtraPostInstallMethod = postBindings;

        var operation = SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        operation.allowSceneActivation = false;

        // Yield so that we can wait for the scene to be entirely loaded before starting the next part
        while (!operation.isDone && operation.progress < 0.9f)
        {
            yield return null;
        }
        // Activate scene
        operation.allowSceneActivation = true;
        // Yield again so it can activate to avoid the frame in black.
        yield return operation;
    }

}
