/*
 * A serializable route entry: lane id, point index within that lane, turn direction and position,
 * with lane, point and direction written as XML attributes.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace RouteCreator
{
    [Serializable]
    public partial class RoutePoint
    {
        public enum Direction
        {
            Left,
            Right,
            Straight,
            None
        }
        
        [XmlAttribute("laneId")] 
        public int laneId;
        [XmlAttribute("pointId")] 
        public int pointId;
        [XmlAttribute("direction")] 
        public Direction direction;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it leaves laneId and pointId at 0,
        /// while the position-only constructor sets them to MEANINGLESS_ID.
        /// </summary>
        public RoutePoint()
        {
            position = Vector3.zero;
            direction = Direction.None;
        }
        
        public RoutePoint(Vector3 position) : this(position, Node.MEANINGLESS_ID, Node.MEANINGLESS_ID, Direction.None) {}
        public RoutePoint(Vector3 position, int laneId, int pointId) : this(position, laneId, pointId, Direction.None) {}
        public RoutePoint(Vector3 position, int laneId, int pointId, Direction direction)
        {
            this.position = position;
            this.laneId     = laneId;
            this.pointId    = pointId;
            this.direction  = direction;
        }
    }
}
