/*
 * A simpler route panel with one repetitions subpanel. SetRepetitions stores the loop type and
 * notifies listeners right away, and UpdatePanelValues fills nothing. Positioning puts the
 * repetitions panel at the base offset and lifts the properties panel when, together with that
 * panel, it would fall below the screen bottom.
 */
using RouteCreator;
using TMPro;
using UnityEngine;
using TellaDor.Configuration;

public class UserRoutePanelController : EditRoutePanelController
{
    [SerializeField]
    private GameObject repetitionsPanel;

    public void SetRepetitions(int mode)
    {
        RouteEditor.LoopType = mode;
        NotifyRouteModified();
    }

    protected override void UpdatePanelValues(){
    }

    protected override void CalculatePanelPositions()
    {
        repetitionsPanel.transform.localPosition = RepositionMainAndPropertiesPanels();
        Vector3 propertiesPosition = propertiesPanel.transform.position;
        Vector3 propertiesLocalPosition = propertiesPanel.transform.localPosition;
        Rect propertiesRect = (propertiesPanel.transform as RectTransform).rect;
        Rect repetitionsRect = (repetitionsPanel.transform as RectTransform).rect;
        // Reposition porperties panel 
        if (propertiesPosition.y - propertiesLocalPosition.y - propertiesRect.height - repetitionsRect.height < 0)
        {
            // buttonSize.y is 28 by default from the base constructor, the same amount the traffic
            // panel subtracts as a literal.
            propertiesLocalPosition.y = propertiesRect.height - buttonSize.y; // -28 height of the properties button
        }
        propertiesPanel.transform.localPosition = propertiesLocalPosition;
    }

}
