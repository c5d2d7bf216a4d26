// Stand-in for Rewired: controllers. Custom controllers' element values are set by code (the project feeds them each input
// update); the keyboard's keys are the host's (UnityEngine.Input), each key an element whose id is its KeyCode.
using System.Collections.Generic;

namespace Rewired
{
    public abstract class Controller
    {
        public class Element
        {
            public int id;
            public string name;
            public ControllerElementType type;
            public float value;
        }

        public int id;
        public string name;
        public string tag;
        public readonly ControllerType type;
        readonly List<Element> elements = new List<Element>();

        protected Controller(int id, string name, string tag, ControllerType type)
        {
            this.id = id;
            this.name = name;
            this.tag = tag;
            this.type = type;
        }

        public Element AddElement(int elementId, string elementName, ControllerElementType elementType)
        {
            var e = new Element { id = elementId, name = elementName, type = elementType };
            elements.Add(e);
            return e;
        }

        public float GetElementValue(string elementName)
        {
            Element e = elements.Find(x => x.name == elementName);
            return e != null ? e.value : 0f;
        }

        public virtual float GetElementValue(int elementId)
        {
            Element e = elements.Find(x => x.id == elementId);
            return e != null ? e.value : 0f;
        }

        public void SetElementValue(int elementId, float value)
        {
            Element e = elements.Find(x => x.id == elementId);
            if (e != null) e.value = value;
        }

        // Setting an element by a name not defined yet defines it (with the next free id).
        public void SetElementValue(string elementName, float value, ControllerElementType typeIfNew)
        {
            Element e = elements.Find(x => x.name == elementName);
            if (e == null)
            {
                int next = 0;
                foreach (Element x in elements) if (x.id >= next) next = x.id + 1;
                e = AddElement(next, elementName, typeIfNew);
            }
            e.value = value;
        }
    }

    public class CustomController : Controller
    {
        public CustomController(int id, string name, string tag) : base(id, name, tag, ControllerType.Custom) { }

        public void SetAxisValue(string axisName, float value) => SetElementValue(axisName, value, ControllerElementType.Axis);

        public void SetAxisValue(int axisElementId, float value) => SetElementValue(axisElementId, value);

        public void SetButtonValue(string buttonName, bool value) => SetElementValue(buttonName, value ? 1f : 0f, ControllerElementType.Button);

        public void SetButtonValueById(int buttonElementId, bool value) => SetElementValue(buttonElementId, value ? 1f : 0f);
    }

    public class Joystick : Controller
    {
        public Joystick(int id, string name) : base(id, name, null, ControllerType.Joystick) { }
    }

    public class Keyboard : Controller
    {
        public Keyboard() : base(0, "Keyboard", null, ControllerType.Keyboard) { }

        public override float GetElementValue(int elementId) => UnityEngine.Input.GetKey((UnityEngine.KeyCode)elementId) ? 1f : 0f;
    }

    public class Mouse : Controller
    {
        public Mouse() : base(0, "Mouse", null, ControllerType.Mouse) { }
    }
}
