using UnityEngine.EventSystems;

// The project's UI input module of the cabin (added to the GUI's event system): the event system's input while the
// cabin drives the menus; the camera configurator switches it off while it has the keys.
public class BabelInputModule : BaseInputModule
{
}
