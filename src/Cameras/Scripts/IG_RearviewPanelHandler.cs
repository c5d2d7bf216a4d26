using UnityEngine;

// The project's in-game rear-view mirror panel (the canvas drawn on a mirror's camera): whether it belongs to the
// right mirror; the left mirror's panel is drawn turned round, so its content is mirrored back.
public class IG_RearviewPanelHandler : MonoBehaviour
{
    public bool isRightRearview;
}
