/*
 * Keeps a show/hide flag for a runtime rearview tool that is toggled by one input button, and
 * collects the vehicle's named rearview mirror objects from the scene. The input hookup comes
 * through injection. Once the input service is ready, each press of button 96 reloads the mirrors
 * and flips the flag. For each mirror found, the starting x scale is stored in a parallel list.
 * WriteFile turns the mirrors and their scales into semicolon-separated rows for a temp CSV file.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class RearviewRuntimeTool : MonoBehaviour
{
    [Inject]
    private IInputService inputService;

    private bool shouldShow = false;
    private const int cameraToolInputId = 96;

    //List of all vehicle rearviews
    private const string LeftRvName = "RearViewLeft_bn";
    private const string RightRvName = "RearViewRight_bn";
    private const string TopFrontRvName = "RearViewFrontSup_bn";
    private const string TopRightRvName = "RearViewLatSup_bn";
    private const string RearviewBackInterior = "RearviewBackInterior_bn";
    private const string RearviewFrontInterior = "RearviewFrontInterior_bn";
    private const string RearviewCenterInterior = "RearViewCenter_bn";
    private const string RearviewMidInterior = "RearViewMid_bn";

    /// <summary>
    /// This list runs parallel to scaleFactors: entry i in each belongs to the same mirror, so both
    /// must always be added to and cleared together.
    /// </summary>
    private List<GameObject> rearViews = new List<GameObject>();
    private List<float> scaleFactors = new List<float>();

    private float scaleFactor = 1.0f;

    Vector2 scrollPosition;

    [Inject]
    void Resolve(IInputService input)
    {
        inputService = input;
        // With no service, the component removes itself. If the service is already ready, it
        // subscribes at once; otherwise it waits for the ready event.
        if (inputService == null)
            Destroy(this);
        else if (inputService.IsServiceReady)
            OnInputReady(null);
        else inputService.OnServiceReady += OnInputReady;
    }

    void OnInputReady(IService service)
    {
        // A null argument marks the direct call from Resolve, where no handler was attached, so
        // only the event path unsubscribes.
        if (service != null)
            inputService.OnServiceReady -= OnInputReady;

        inputService.SubscribeButtonPressed(OnButtonPressed, cameraToolInputId);
    }

    #region Rear Views
    void LoadRearviews()
    {
        // Clearing first stops repeated presses from piling up duplicate or stale mirror
        // references.
        rearViews.Clear();
        scaleFactors.Clear();

        LoadRearview(LeftRvName);
        LoadRearview(RightRvName);

        LoadRearview(TopFrontRvName);
        LoadRearview(TopRightRvName);

        LoadRearview(RearviewBackInterior);
        LoadRearview(RearviewFrontInterior);

        LoadRearview(RearviewCenterInterior);
        LoadRearview(RearviewMidInterior);
    }

    void OnDestroy()
    {
        rearViews.Clear();
        rearViews = null;

        scaleFactors.Clear();
        scaleFactors = null;
    }

    void LoadRearview(string name)//Find and add the rearview with the given name to the list of rearviews and scale factors
    {
        var rearview = GameObject.Find(name);

        // Names with no matching object are skipped, so the lists may hold fewer than the eight
        // names tried.
        if (rearview.IsNull()) return;

        rearViews.Add(rearview);
        // Only the x component of the local scale is stored as the mirror's scale factor.
        scaleFactors.Add(rearViews.Last().transform.localScale.x);
    }
    #endregion //Rear Views

    void OnButtonPressed(InputEventData inputEventData)
    {
        LoadRearviews();//Since all rearviews are destroyed and respawned each time we start a replay / scene, we need to reload them every time the tool is opened / closed

        shouldShow = !shouldShow;
    }

    void WriteFile()
    {
        var content = new List<string>();
        content.Add("Rearview Options");

        content.Add("General Scale Factor;" + scaleFactor);

        // The output starts with a title row and the general factor, for example "General Scale
        // Factor;1", followed by one block per mirror.
        for (var i = 0; i < rearViews.Count; i++)
        {
            content.AddRange(WriteRearview(rearViews[i], scaleFactors[i]));
        }

        WriteTempFileUtils.WriteFile("Temp/CameraAndRearviews.csv", content);
    }

    List<string> WriteRearview(GameObject rearview, float scale)
    {
        List<string> nextRange = new List<string>();

        // Each block has four rows: the name, the local position, the local rotation in Euler
        // degrees, and the scale factor, with values separated by semicolons.
        nextRange.Add(rearview.name);

        nextRange.Add("Local Position;" + rearview.transform.localPosition.x + ";" + rearview.transform.localPosition.y +
            ";" + rearview.transform.localPosition.z);

        nextRange.Add("Local Rotation;" + rearview.transform.localEulerAngles.x + ";" + rearview.transform.localEulerAngles.y +
            ";" + rearview.transform.localEulerAngles.z);

        nextRange.Add("Scale Factor;" + scale);

        return nextRange;
    }
}
