using UnityEngine;
using System.Xml.Serialization;

// The other half of the partial RoutePoint: the point's place, serialized with the route.
namespace RouteCreator
{
    public partial class RoutePoint
    {
        [XmlElement("position")]
        public Vector3 position;
    }
}
