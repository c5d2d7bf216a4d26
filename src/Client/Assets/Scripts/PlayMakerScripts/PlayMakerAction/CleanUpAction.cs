/*
 * PlayMaker action that, spread over several frames, runs garbage collection, unloads unused
 * assets, collects again, then finishes the state.
 */
using System;
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("SMK Configuration")]
public class CleanUpAction : FsmStateAction
{
    public override void OnEnter()
    {
        base.OnEnter();
		StartCoroutine(CleanUp());
    }
	
	IEnumerator CleanUp()
	{
		yield return null;
		GC.Collect();
        yield return Resources.UnloadUnusedAssets();
        GC.Collect();
        yield return null;
		Finish();
	}
}
