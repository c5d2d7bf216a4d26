/*
 * Ordered list of RoutePoints plus RouteInfo metadata, built from lane segments and connectors,
 * enumerable and indexable. Each Add appends its own points in reverse order, and Reverse flips
 * the whole list. The route is written to XML as an info element followed by a points element, and
 * read back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

namespace RouteCreator
{
    [Serializable]
    public class Route : IEnumerable<RoutePoint>, IXmlSerializable
    {
        public RouteInfo info;
        private List<RoutePoint> points;
        
        public Route()
        {
            info = new RouteInfo();
            points = new List<RoutePoint>();
        }
        
        public void Add(TSLaneInfo lane, int laneId, int fromId, int toId)
        {
            // Inclusive range: fromId 3 and toId 5 give count 3, so points 3, 4 and 5 get ids 3, 4
            // and 5 and are appended as 5, 4, 3. When toId is below fromId the count is zero or
            // negative, and Take yields nothing.
            int count = (toId - fromId) + 1;
            var rps = lane.points
                .Skip(fromId)
                .Take(count)
                .Select((p, i) => new RoutePoint(p.point, laneId, i + fromId))
                .Reverse();
            
            points.AddRange(rps);
        }

        public void Add(TSLaneConnector connector)
        {
            RoutePoint[] rps = connector.points
                .Select(p => new RoutePoint(p.point))
                .Reverse()
                .ToArray();

            // The cast maps by the enum's underlying value.
            RoutePoint.Direction direction = (RoutePoint.Direction)connector.direction;
            // After reversal the last element is the connector's first point, the only one given a
            // direction. Last throws InvalidOperationException when the connector has no points.
            rps.Last().direction = direction;
            points.AddRange(rps);
        }

        public void Reverse()
        {
            points.Reverse();
        }

        public int Count => points.Count;
        public bool HasPoints => Count > 0;
        public RoutePoint this[int i] => points[i];
        public void BeReadyForANewRoute() => Clear();
        public void Clear() => points.Clear();

        public Quaternion InitialRotation()
        {
            // With fewer than two points there is no direction, so the identity rotation is
            // returned.
            if (Count < 2) return Quaternion.identity;
            
            RoutePoint origin       = this[0];
            // Skips points that carry a connector direction and aims at the first point after the
            // origin whose direction is None.
            RoutePoint destination  = this.Skip(1).First(point => point.direction == RoutePoint.Direction.None);

            if (destination == null) return Quaternion.identity;
            
            Vector3 direction = destination.position - origin.position;
            return Quaternion.LookRotation(direction);
        }

        public IEnumerator<RoutePoint> GetEnumerator() => points.GetEnumerator();
        
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void ReadXml(XmlReader reader)
        {
            // Consumes the wrapper element; info must be read before points to mirror WriteXml.
            reader.ReadStartElement();
            var rootAttribute1  = new XmlRootAttribute("info");
            var serializer1     = new XmlSerializer(typeof(RouteInfo), rootAttribute1);
            info                = (RouteInfo)serializer1.Deserialize(reader);
            
            var rootAttribute2  = new XmlRootAttribute("points");
            var serializer2     = new XmlSerializer(typeof(List<RoutePoint>), rootAttribute2);
            points              = (List<RoutePoint>)serializer2.Deserialize(reader);
            
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var rootAttribute1  = new XmlRootAttribute("info");
            var serializer1     = new XmlSerializer(typeof(RouteInfo), rootAttribute1);
            serializer1.Serialize(writer, info);
            
            var rootAttribute2  = new XmlRootAttribute("points");
            var serializer2     = new XmlSerializer(typeof(List<RoutePoint>), rootAttribute2);
            serializer2.Serialize(writer, points);
        }
        
        public XmlSchema GetSchema()
        {
            // The IXmlSerializable convention is to return null here.
            return null;
        }
    }
}
