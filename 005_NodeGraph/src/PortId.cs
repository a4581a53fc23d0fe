/*
 * Identifies a port by joining a node number and a port name into one string. Equality and hashing
 * use only that string, so ids can key dictionaries and sets.
 */
using System;

namespace NodeGraph
{
    // Use string-based PortId ID for a port: "<node ID>-<port name>"
    // Every port must be unique
    public readonly struct PortId : IEquatable<PortId>
    {
        public string Value { get; }
        public uint NodeId { get; }

        public PortId(uint nodeId, string portName)
        {
            if (string.IsNullOrWhiteSpace(portName))
                throw new ArgumentException("Port name cannot be null or empty.", nameof(portName));

            // For node 7 and port "out", Value is "7-out". NodeId is kept separately, so the
            // owning node is known without parsing the string.
            Value = $"{nodeId}-{portName}";
            NodeId = nodeId;
        }

        public override string ToString() => Value;

        public override bool Equals(object obj) => obj is PortId other && Equals(other);

        public bool Equals(PortId other) => Value == other.Value;

        public override int GetHashCode() => Value.GetHashCode();

        public static implicit operator string(PortId portId) => portId.Value;
    }
}
