// Part of the stand-in for the Unity engine: 2D colliders, trigger messages, ray casts and layers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        // Kept as set; every overlap is reported as a trigger.
        public Vector2 offset { get; set; }

        internal bool IsLive
        {
            get { return !m_destroyed && m_enabled && m_gameObject.m_inScene && m_gameObject.activeInHierarchy; }
        }

        internal abstract Shape2D WorldShape();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Shape2D shape = new Shape2D();
            shape.center = t.TransformPoint(offset);
            shape.radius = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return shape;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D WorldShape()
        {
            Transform t = transform;
            Vector2 o = offset;
            float hx = size.x * 0.5f;
            float hy = size.y * 0.5f;
            Shape2D shape = new Shape2D();
            shape.corners = new Vector2[]
            {
                t.TransformPoint(new Vector3(o.x - hx, o.y - hy, 0f)),
                t.TransformPoint(new Vector3(o.x + hx, o.y - hy, 0f)),
                t.TransformPoint(new Vector3(o.x + hx, o.y + hy, 0f)),
                t.TransformPoint(new Vector3(o.x - hx, o.y + hy, 0f))
            };
            Vector2 c = Vector2.zero;
            foreach (Vector2 p in shape.corners) c += p;
            shape.center = c / 4f;
            foreach (Vector2 p in shape.corners) shape.radius = Math.Max(shape.radius, (p - shape.center).magnitude);
            return shape;
        }
    }

    // A collider in world space: a circle, or a convex quadrilateral when corners is set.
    // For a quadrilateral, center and radius give a bounding circle.
    internal sealed class Shape2D
    {
        public Vector2 center;
        public float radius;
        public Vector2[] corners;

        public static bool Overlap(Shape2D a, Shape2D b)
        {
            float reach = a.radius + b.radius;
            if ((a.center - b.center).sqrMagnitude > reach * reach) return false;
            if (a.corners == null && b.corners == null) return true;
            if (a.corners == null) return CircleTouchesPolygon(a, b.corners);
            if (b.corners == null) return CircleTouchesPolygon(b, a.corners);
            return !HasSeparatingAxis(a.corners, b.corners) && !HasSeparatingAxis(b.corners, a.corners);
        }

        static bool CircleTouchesPolygon(Shape2D circle, Vector2[] poly)
        {
            if (Contains(poly, circle.center)) return true;
            float r2 = circle.radius * circle.radius;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 a = poly[i];
                Vector2 b = poly[(i + 1) % poly.Length];
                Vector2 ab = b - a;
                float len2 = ab.sqrMagnitude;
                float t = len2 > 0f ? Mathf.Clamp01(Vector2.Dot(circle.center - a, ab) / len2) : 0f;
                if ((a + ab * t - circle.center).sqrMagnitude <= r2) return true;
            }
            return false;
        }

        // Separating axes: the edge normals of the first polygon.
        static bool HasSeparatingAxis(Vector2[] p, Vector2[] q)
        {
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 e = p[(i + 1) % p.Length] - p[i];
                Vector2 axis = new Vector2(-e.y, e.x);
                if (axis.sqrMagnitude == 0f) continue;
                float pMin, pMax, qMin, qMax;
                Project(p, axis, out pMin, out pMax);
                Project(q, axis, out qMin, out qMax);
                if (pMax < qMin || qMax < pMin) return true;
            }
            return false;
        }

        static void Project(Vector2[] poly, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector2 v in poly)
            {
                float d = Vector2.Dot(v, axis);
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        static bool Contains(Vector2[] poly, Vector2 p)
        {
            bool anyPos = false, anyNeg = false;
            for (int i = 0; i < poly.Length; i++)
            {
                float c = Cross(poly[(i + 1) % poly.Length] - poly[i], p - poly[i]);
                if (c > 0f) anyPos = true;
                if (c < 0f) anyNeg = true;
            }
            return (anyPos || anyNeg) && !(anyPos && anyNeg);
        }

        // Distance along the unit direction at which the ray enters the circle, or -1.
        // A ray starting inside hits at distance 0. Only circle colliders are on the layers
        // that rays are cast against; a box would count as its bounding circle.
        public float RayEntry(Vector2 origin, Vector2 dir, float maxDistance)
        {
            Vector2 f = origin - center;
            float c = f.sqrMagnitude - radius * radius;
            if (c <= 0f) return 0f;
            float b = Vector2.Dot(f, dir);
            float disc = b * b - c;
            if (b > 0f || disc < 0f) return -1f;
            float s = -b - (float)Math.Sqrt(disc);
            return s <= maxDistance ? s : -1f;
        }
    }

    public struct RaycastHit2D
    {
        Collider2D m_collider;
        float m_distance;

        internal RaycastHit2D(Collider2D collider, float distance)
        {
            m_collider = collider;
            m_distance = distance;
        }

        public Transform transform { get { return (object)m_collider == null ? null : m_collider.transform; } }
        public float distance { get { return m_distance; } }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // Pairs that overlapped at the last step, by collider ids.
        static HashSet<long> s_touching = new HashSet<long>();

        internal static void Reset()
        {
            s_touching = new HashSet<long>();
        }

        static long PairKey(Collider2D a, Collider2D b)
        {
            int lo = Math.Min(a.m_id, b.m_id);
            int hi = Math.Max(a.m_id, b.m_id);
            return ((long)lo << 32) | (uint)hi;
        }

        // One physics step: every pair of live colliders on different objects that overlaps now
        // and did not at the last step gets OnTriggerEnter2D on both objects.
        internal static void Step()
        {
            // Trigger messages here need no Rigidbody2D and ignore the layer collision matrix, and
            // only the enter message is ever sent. Unity differs on all three: it reports a
            // contact only when one of the pair has a Rigidbody2D and their layers are set to
            // collide, and it also sends OnTriggerStay2D and OnTriggerExit2D.
            List<Collider2D> live = new List<Collider2D>();
            List<Shape2D> shapes = new List<Shape2D>();
            foreach (Collider2D c in EngineHost.s_colliders)
            {
                if (!c.IsLive) continue;
                live.Add(c);
                shapes.Add(c.WorldShape());
            }
            HashSet<long> touching = new HashSet<long>();
            List<KeyValuePair<Collider2D, Collider2D>> began = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if ((object)live[i].m_gameObject == live[j].m_gameObject) continue;
                    if (!Shape2D.Overlap(shapes[i], shapes[j])) continue;
                    long key = PairKey(live[i], live[j]);
                    touching.Add(key);
                    if (!s_touching.Contains(key)) began.Add(new KeyValuePair<Collider2D, Collider2D>(live[i], live[j]));
                }
            }
            s_touching = touching;

            foreach (KeyValuePair<Collider2D, Collider2D> pair in began)
            {
                Collider2D a = pair.Key;
                Collider2D b = pair.Value;
                // An earlier message this step may have switched one of them off.
                if (!a.IsLive || !b.IsLive)
                {
                    touching.Remove(PairKey(a, b));
                    continue;
                }
                SendTrigger(a.m_gameObject, b);
                if (!b.m_destroyed && b.m_gameObject.activeInHierarchy) SendTrigger(b.m_gameObject, a);
            }
        }

        static void SendTrigger(GameObject go, Collider2D other)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_destroyed) continue;
                if (!go.activeInHierarchy) return;
                Messages.Call(mb, "OnTriggerEnter2D", new object[] { other });
            }
        }

        // Every live collider on a layer of the mask that the segment crosses, nearest first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in EngineHost.s_colliders)
            {
                if (!c.IsLive || (layerMask & (1 << c.m_gameObject.layer)) == 0) continue;
                float s = c.WorldShape().RayEntry(origin, dir, distance);
                if (s < 0f) continue;
                hits.Add(new RaycastHit2D(c, s));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }
    }

    public struct LayerMask
    {
        static readonly string[] s_builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        static string[] s_names;
        static string s_namesFile;

        internal static void Reset()
        {
            s_names = null;
            s_namesFile = null;
        }

        // Unity's built-in layers, then the ones listed under "layers:" in the project's
        // ProjectSettings/TagManager.asset (one "- name" line per layer, 32 in all).
        static string[] Names()
        {
            string file = Path.Combine(Application.dataPath, "..", "ProjectSettings", "TagManager.asset");
            if (s_names != null && s_namesFile == file) return s_names;
            string[] names = new string[32];
            Array.Copy(s_builtIn, names, s_builtIn.Length);
            if (File.Exists(file))
            {
                bool inLayers = false;
                int index = 0;
                foreach (string line in File.ReadAllLines(file))
                {
                    string t = line.Trim();
                    if (!inLayers)
                    {
                        inLayers = t == "layers:";
                        continue;
                    }
                    if (!t.StartsWith("-")) break;
                    string name = t.Substring(1).Trim();
                    if (index < 32 && name.Length > 0 && index >= s_builtIn.Length) names[index] = name;
                    index++;
                }
            }
            s_names = names;
            s_namesFile = file;
            return names;
        }

        public static int NameToLayer(string layerName)
        {
            string[] names = Names();
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] != null && names[i] == layerName) return i;
            }
            return -1;
        }
    }
}
