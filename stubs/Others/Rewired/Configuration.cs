// Stand-in for Rewired: the input configuration (actions, map categories, layouts) and the enums the project uses.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public enum InputActionType { Axis, Button }

    public enum UpdateLoopType { Update, FixedUpdate, OnGUI }

    public enum InputActionEventType { ButtonJustPressed, ButtonJustReleased, AxisActiveOrJustInactive }

    public enum ControllerElementType { Axis, Button }

    public class InputAction
    {
        public int id;
        public string name;
        public string descriptiveName;
        public InputActionType type;
        public int categoryId;

        public InputAction(int id, string name, InputActionType type, int categoryId = 0)
        {
            this.id = id;
            this.name = name;
            descriptiveName = name;
            this.type = type;
            this.categoryId = categoryId;
        }
    }

    public class InputMapCategory
    {
        public int id;
        public string name;

        public InputMapCategory(int id, string name) { this.id = id; this.name = name; }
    }

    public class InputLayout
    {
        public int id;
        public string name;

        public InputLayout(int id, string name) { this.id = id; this.name = name; }
    }

    // Marks an int field as holding a Rewired action id; the type lists the ids by name.
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionIdPropertyAttribute : Attribute
    {
        public readonly Type type;

        public ActionIdPropertyAttribute(Type type) { this.type = type; }
    }

    // Binding of one action to one element of a controller.
    public class ActionElementMap
    {
        public int actionId;
        public int elementIdentifierId;
        public ControllerElementType elementType;
        // For an axis action bound to a button: the sign the button gives (1 or -1).
        public float axisContribution = 1f;
    }

    // The bindings of one controller for one category and layout.
    public class ControllerMap
    {
        public int id;
        public int controllerId;
        public ControllerType controllerType;
        public int categoryId;
        public int layoutId;
        public bool enabled = true;
        public readonly List<ActionElementMap> AllMaps = new List<ActionElementMap>();

        public int sourceMapId => categoryId;

        public IList<ActionElementMap> ButtonMaps => AllMaps.FindAll(m => m.elementType == ControllerElementType.Button);
    }
}

namespace Rewired.Utils { internal static class NamespaceMarker { } }
namespace Rewired.Utils.Interfaces { internal static class NamespaceMarker { } }
namespace Rewired.UI.ControlMapper { internal static class NamespaceMarker { } }
