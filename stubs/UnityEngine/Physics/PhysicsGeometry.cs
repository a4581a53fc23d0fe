// Stand-in for the shape maths inside Unity's physics engine (PhysX not shipped): oriented boxes and
// capsules (a sphere is a capsule with one point) in world space; rays, sweeps, overlaps, penetration.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Poses colliders as world-space oriented boxes or capsules (PhysicsShape, whose Bounds gives
    /// the axis-aligned box around it) and answers the queries a physics step needs: closest
    /// points, segment-to-shape distance, minimal penetration, rays and capsule sweeps. Box against
    /// box is tested on 15 separating axes, and segment-to-box distance comes from a 40-step
    /// ternary search in the box's own space. Capsule rays and all sweeps advance by the current
    /// gap and give up after 200 or 256 steps or once past maxDistance.
    /// </summary>
    internal enum PhysicsShapeKind { Box, Capsule }

    /// <summary>A collider's shape posed in world space.</summary>
    internal struct PhysicsShape
    {
        public PhysicsShapeKind Kind;
        public Vector3 Center;
        public Quaternion Rotation;
        public Vector3 HalfExtents; // box
        public Vector3 P0, P1;      // capsule core segment
        public float Radius;        // capsule

        public static PhysicsShape Box(Vector3 center, Quaternion rotation, Vector3 halfExtents) =>
            new() { Kind = PhysicsShapeKind.Box, Center = center, Rotation = rotation, HalfExtents = halfExtents };

        public static PhysicsShape Capsule(Vector3 p0, Vector3 p1, float radius) =>
            new() { Kind = PhysicsShapeKind.Capsule, Center = (p0 + p1) * 0.5f, Rotation = Quaternion.identity, P0 = p0, P1 = p1, Radius = radius };

        public Bounds Bounds
        {
            get
            {
                if (Kind == PhysicsShapeKind.Capsule)
                {
                    var b = new Bounds(P0, Vector3.zero);
                    b.Encapsulate(P1);
                    b.Expand(Radius * 2f);
                    return b;
                }
                Vector3 ax = Rotation * Vector3.right, ay = Rotation * Vector3.up, az = Rotation * Vector3.forward;
                var e = new Vector3(
                    Math.Abs(ax.x) * HalfExtents.x + Math.Abs(ay.x) * HalfExtents.y + Math.Abs(az.x) * HalfExtents.z,
                    Math.Abs(ax.y) * HalfExtents.x + Math.Abs(ay.y) * HalfExtents.y + Math.Abs(az.y) * HalfExtents.z,
                    Math.Abs(ax.z) * HalfExtents.x + Math.Abs(ay.z) * HalfExtents.y + Math.Abs(az.z) * HalfExtents.z);
                return new Bounds(Center, e * 2f);
            }
        }
    }

    internal static class PhysicsGeometry
    {
        /// <summary>Sweeps stop this far from a surface.</summary>
        public const float ContactOffset = 1e-4f;

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            var ab = b - a;
            var len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f)
                return a;
            var t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
            return a + ab * t;
        }

        /// <summary>Closest points of two segments.</summary>
        public static void SegmentSegment(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1, out Vector3 pa, out Vector3 pb)
        {
            Vector3 d1 = a1 - a0, d2 = b1 - b0, r = a0 - b0;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r);
            float s, t;
            if (a < 1e-12f && e < 1e-12f)
            {
                pa = a0;
                pb = b0;
                return;
            }
            if (a < 1e-12f)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-12f)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            pa = a0 + d1 * s;
            pb = b0 + d2 * t;
        }

        /// <summary>
        /// Distance from a segment to a shape (0 when they touch), with the nearest point on each.
        /// </summary>
        public static float SegmentToShape(Vector3 a0, Vector3 a1, in PhysicsShape s, out Vector3 onSegment, out Vector3 onShape)
        {
            if (s.Kind == PhysicsShapeKind.Capsule)
            {
                SegmentSegment(a0, a1, s.P0, s.P1, out onSegment, out var core);
                var d = onSegment - core;
                var m = d.magnitude;
                if (m <= s.Radius)
                {
                    onShape = onSegment;
                    return 0f;
                }
                onShape = core + d * (s.Radius / m);
                return m - s.Radius;
            }
            // Box: the distance to a convex set is convex along the segment, so a ternary search finds it.
            var inv = Quaternion.Inverse(s.Rotation);
            Vector3 l0 = inv * (a0 - s.Center), l1 = inv * (a1 - s.Center), he = s.HalfExtents;
            float Dist(float t, out Vector3 p, out Vector3 q)
            {
                p = l0 + (l1 - l0) * t;
                q = new Vector3(Mathf.Clamp(p.x, -he.x, he.x), Mathf.Clamp(p.y, -he.y, he.y), Mathf.Clamp(p.z, -he.z, he.z));
                return (p - q).sqrMagnitude;
            }
            float lo = 0f, hi = 1f;
            if ((l1 - l0).sqrMagnitude > 1e-12f)
            {
                for (var i = 0; i < 40; i++)
                {
                    float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                    if (Dist(m1, out _, out _) <= Dist(m2, out _, out _))
                        hi = m2;
                    else
                        lo = m1;
                }
            }
            var best = (lo + hi) * 0.5f;
            // The ends are checked too: the search may stall on a flat stretch.
            float d0 = Dist(0f, out _, out _), d1 = Dist(1f, out _, out _), dm = Dist(best, out _, out _);
            if (d0 < dm) { best = 0f; dm = d0; }
            if (d1 < dm) best = 1f;
            var dist = Mathf.Sqrt(Dist(best, out var lp, out var lq));
            onSegment = s.Center + s.Rotation * lp;
            onShape = s.Center + s.Rotation * lq;
            return dist;
        }

        /// <summary>
        /// Minimal translation that takes shape a out of shape b: a moves by direction * depth.
        /// False when they do not overlap.
        /// </summary>
        public static bool Penetration(in PhysicsShape a, in PhysicsShape b, out Vector3 direction, out float depth)
        {
            direction = Vector3.zero;
            depth = 0f;
            if (a.Kind == PhysicsShapeKind.Box && b.Kind == PhysicsShapeKind.Box)
                return BoxBox(a, b, out direction, out depth);
            if (a.Kind == PhysicsShapeKind.Box)
            {
                var hit = Penetration(b, a, out direction, out depth);
                direction = -direction;
                return hit;
            }
            if (b.Kind == PhysicsShapeKind.Capsule)
            {
                SegmentSegment(a.P0, a.P1, b.P0, b.P1, out var pa, out var pb);
                var d = pa - pb;
                var m = d.magnitude;
                if (m >= a.Radius + b.Radius)
                    return false;
                direction = m > 1e-6f ? d / m : AnyPerpendicular(b.P1 - b.P0);
                depth = a.Radius + b.Radius - m;
                return true;
            }
            // Capsule a against box b.
            var dist = SegmentToShape(a.P0, a.P1, b, out var ps, out var pbox);
            if (dist > 1e-6f)
            {
                if (dist >= a.Radius)
                    return false;
                direction = (ps - pbox) / dist;
                depth = a.Radius - dist;
                return true;
            }
            // The core touches the box: push out along the box face that needs the least travel.
            var best = float.PositiveInfinity;
            for (var i = 0; i < 3; i++)
            {
                var axis = b.Rotation * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward);
                float s0 = Vector3.Dot(a.P0, axis), s1 = Vector3.Dot(a.P1, axis), c = Vector3.Dot(b.Center, axis);
                float capMin = Math.Min(s0, s1) - a.Radius, capMax = Math.Max(s0, s1) + a.Radius;
                float pushPositive = c + b.HalfExtents[i] - capMin, pushNegative = capMax - (c - b.HalfExtents[i]);
                if (pushPositive < best) { best = pushPositive; direction = axis; }
                if (pushNegative < best) { best = pushNegative; direction = -axis; }
            }
            depth = best;
            return best > 0f;
        }

        private static bool BoxBox(in PhysicsShape a, in PhysicsShape b, out Vector3 direction, out float depth)
        {
            direction = Vector3.zero;
            depth = float.PositiveInfinity;
            Span<Vector3> axesA = stackalloc Vector3[3] { a.Rotation * Vector3.right, a.Rotation * Vector3.up, a.Rotation * Vector3.forward };
            Span<Vector3> axesB = stackalloc Vector3[3] { b.Rotation * Vector3.right, b.Rotation * Vector3.up, b.Rotation * Vector3.forward };
            var between = a.Center - b.Center;
            for (var i = 0; i < 15; i++)
            {
                var axis = i < 3 ? axesA[i] : i < 6 ? axesB[i - 3] : Vector3.Cross(axesA[(i - 6) / 3], axesB[(i - 6) % 3]);
                var len = axis.magnitude;
                if (len < 1e-6f)
                    continue;
                axis /= len;
                float ra = 0f, rb = 0f;
                for (var k = 0; k < 3; k++)
                {
                    ra += Math.Abs(Vector3.Dot(axesA[k], axis)) * a.HalfExtents[k];
                    rb += Math.Abs(Vector3.Dot(axesB[k], axis)) * b.HalfExtents[k];
                }
                var centre = Vector3.Dot(between, axis);
                var overlap = ra + rb - Math.Abs(centre);
                if (overlap <= 0f)
                    return false;
                if (overlap < depth)
                {
                    depth = overlap;
                    direction = centre >= 0f ? axis : -axis;
                }
            }
            return true;
        }

        private static Vector3 AnyPerpendicular(Vector3 v)
        {
            var p = Vector3.Cross(v, Vector3.up);
            if (p.sqrMagnitude < 1e-8f)
                p = Vector3.Cross(v, Vector3.right);
            return p.sqrMagnitude < 1e-8f ? Vector3.up : p.normalized;
        }

        /// <summary>Ray against a shape from outside (a ray starting inside hits nothing, as in Unity).</summary>
        public static bool Raycast(in PhysicsShape s, Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (s.Kind == PhysicsShapeKind.Box)
            {
                var inv = Quaternion.Inverse(s.Rotation);
                Vector3 o = inv * (origin - s.Center), d = inv * direction, he = s.HalfExtents;
                float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                var entryAxis = -1;
                for (var i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1e-12f)
                    {
                        if (o[i] < -he[i] || o[i] > he[i])
                            return false;
                        continue;
                    }
                    float t1 = (-he[i] - o[i]) / d[i], t2 = (he[i] - o[i]) / d[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tMin) { tMin = t1; entryAxis = i; }
                    if (t2 < tMax) tMax = t2;
                    if (tMin > tMax)
                        return false;
                }
                if (entryAxis < 0 || tMin < 0f || tMin > maxDistance)
                    return false;
                var n = Vector3.zero;
                n[entryAxis] = d[entryAxis] > 0f ? -1f : 1f;
                distance = tMin;
                normal = s.Rotation * n;
                return true;
            }
            // Capsule: march along the ray by the distance to the surface.
            var t = 0f;
            for (var i = 0; i < 200; i++)
            {
                var p = origin + direction * t;
                var core = ClosestOnSegment(s.P0, s.P1, p);
                var gap = (p - core).magnitude - s.Radius;
                if (gap <= 1e-5f)
                {
                    if (i == 0 && gap < 0f)
                        return false;
                    distance = t;
                    normal = (p - core).normalized;
                    return t <= maxDistance;
                }
                t += gap;
                if (t > maxDistance)
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Sweeps a capsule (segment a0-a1, radius) along a unit direction against a shape.
        /// overlapping: the capsule already touches the shape where it starts.
        /// </summary>
        public static bool SweepCapsule(Vector3 a0, Vector3 a1, float radius, Vector3 direction, float maxDistance, in PhysicsShape s,
            out float distance, out Vector3 point, out Vector3 normal, out bool overlapping)
        {
            distance = 0f;
            point = normal = Vector3.zero;
            overlapping = false;
            var t = 0f;
            for (var i = 0; i < 256; i++)
            {
                var step = direction * t;
                var gap = SegmentToShape(a0 + step, a1 + step, s, out var ps, out var pb) - radius;
                if (gap <= ContactOffset)
                {
                    if (i == 0 && gap <= 0f)
                    {
                        overlapping = true;
                        return true;
                    }
                    distance = t;
                    point = pb;
                    var n = ps - pb;
                    normal = n.sqrMagnitude > 1e-12f ? n.normalized : -direction;
                    return true;
                }
                t += gap;
                if (t > maxDistance)
                    return false;
            }
            return false;
        }
    }
}
