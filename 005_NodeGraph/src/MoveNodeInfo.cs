/*
 * Records one node's move: its link, drag offset, start and end positions and prior sibling index.
 * Only EndPosition can change after construction; Node is resolved through Link on each access.
 */
using UnityEngine;

namespace NodeGraph
{
    public class MoveNodeInfo
    {
        public NodeLink Link { get; }

        public Node Node => Link.Get();

        public Vector2 StartDragOffset { get; }
        public Vector2 StartPosition { get; }
        public Vector2 EndPosition { get; set; }
        public int PreviousSiblingIndex { get; }


        public MoveNodeInfo(NodeLink link, Vector2 startDragOffset, Vector2 startPosition, Vector2 endPosition, int previousSiblingIndex)
        {
            Link = link;
            StartDragOffset = startDragOffset;
            StartPosition = startPosition;
            EndPosition = endPosition;
            PreviousSiblingIndex = previousSiblingIndex;
        }
    }
}
