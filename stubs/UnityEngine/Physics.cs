// Stand-in for the Unity engine: physics and navigation as plain stand-ins (no colliders are hit, paths are straight lines;
// trigger volumes tell when a character controller enters or leaves them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>Nothing is ever hit: there is no world geometry.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }
    }

    /// <summary>
    /// Trigger volumes, once a frame after the physics step: a CharacterController whose position enters or leaves an
    /// enabled trigger collider's box (axis-aligned, rotation ignored) sends OnTriggerEnter/OnTriggerExit(Collider other)
    /// to the scripts of both objects, as Unity does.
    /// </summary>
    internal static class Triggers
    {
        static readonly HashSet<(Collider trigger, CharacterController body)> inside = new HashSet<(Collider, CharacterController)>();

        internal static void Clear() => inside.Clear();

        internal static void Step()
        {
            var live = Scene.objects.Where(g => g.activeInHierarchy).ToList();
            var bodies = live.SelectMany(g => g.components.OfType<CharacterController>()).Where(c => c.enabled).ToList();
            var triggers = live.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.isTrigger && c.enabled && !(c is CharacterController)).ToList();
            foreach (var pair in inside.ToArray())
            {
                if (triggers.Contains(pair.trigger) && bodies.Contains(pair.body) && Contains(pair.trigger, pair.body.transform.position)) continue;
                inside.Remove(pair);
                Send(pair.trigger, pair.body, "OnTriggerExit");
            }
            foreach (var trigger in triggers)
                foreach (var body in bodies)
                    if (trigger.gameObject != body.gameObject && !inside.Contains((trigger, body)) && Contains(trigger, body.transform.position))
                    {
                        inside.Add((trigger, body));
                        Send(trigger, body, "OnTriggerEnter");
                    }
        }

        static bool Contains(Collider c, Vector3 point)
        {
            Vector3 center = Vector3.zero, size = new Vector3(1, 1, 1);
            if (c is BoxCollider box) { center = box.center; size = box.size; }
            else if (c is CapsuleCollider capsule) { center = capsule.center; size = new Vector3(1, capsule.height, 1); }
            var scale = c.transform.localScale;
            var at = c.transform.position + new Vector3(center.x * scale.x, center.y * scale.y, center.z * scale.z);
            return Math.Abs(point.x - at.x) <= Math.Abs(size.x * scale.x) / 2 && Math.Abs(point.y - at.y) <= Math.Abs(size.y * scale.y) / 2
                && Math.Abs(point.z - at.z) <= Math.Abs(size.z * scale.z) / 2;
        }

        static void Send(Collider trigger, CharacterController body, string message)
        {
            Call(trigger.gameObject, message, body);
            Call(body.gameObject, message, trigger);
        }

        static void Call(GameObject target, string message, Collider other)
        {
            if (target == null || !target.activeInHierarchy) return;
            foreach (var mb in target.components.OfType<MonoBehaviour>().ToArray())
            {
                for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(Collider) }, null);
                    if (m == null) continue;
                    try { m.Invoke(mb, new object[] { other }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    break;
                }
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public struct LayerMask
    {
        /// <summary>Unity's built-in layers; any other name is unknown (-1).</summary>
        public static int NameToLayer(string layerName) => layerName switch
        {
            "Default" => 0, "TransparentFX" => 1, "Ignore Raycast" => 2, "Water" => 4, "UI" => 5, _ => -1,
        };
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);
    }

    public class SphereCollider : Collider { }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
    }

    /// <summary>Moves its transform directly; always on the ground.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public bool isGrounded => true;
        /// <summary>
        /// Adds the motion directly, with no collision, slope or step handling, so slopeLimit and
        /// stepOffset have no effect. Unity's Move resolves collisions and returns CollisionFlags,
        /// while this one returns nothing.
        /// </summary>
        public void Move(Vector3 motion) => transform.position = transform.position + motion;
        /// <summary>As in Unity: speed in units per second, the y part ignored.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            // No gravity is applied, and the result is always true. Unity's SimpleMove adds
            // gravity and returns whether the controller is grounded.
            transform.position = transform.position + new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public class MeshRenderer : Component { }

    public static class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Both draw methods do nothing here, unlike Unity, which draws these shapes in the Scene
        /// view. The color set above is kept but never used.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        public NavMeshPath() { }
        public Vector3[] corners => (Vector3[])m_Corners.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    /// <summary>The whole world is one flat, open navigation mesh.</summary>
    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // Ignores maxDistance and areaMask and always succeeds at the source point itself.
            // Unity returns false when no mesh lies within maxDistance, and it snaps the hit onto
            // the mesh.
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f };
            return true;
        }
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.m_Corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
        /// <summary>An open mesh has no edge.</summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.zero, distance = float.PositiveInfinity };
            return false;
        }
    }

    /// <summary>Follows the path it is given at `speed` (moved by FrameLoop.Step); the path is dropped on arrival.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3[] corners = new Vector3[0];
        int next;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public int areaMask { get; set; } = -1;
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public bool hasPath => next < corners.Length;
        public float remainingDistance
        {
            get
            {
                if (!hasPath) return 0f;
                float d = Vector3.Distance(transform.position, corners[next]);
                for (int i = next + 1; i < corners.Length; i++) d += Vector3.Distance(corners[i - 1], corners[i]);
                return d;
            }
        }

        public bool SetPath(NavMeshPath path)
        {
            if (path == null || path.status == NavMeshPathStatus.PathInvalid || path.m_Corners.Length == 0) return false;
            corners = path.corners;
            next = 0;
            return true;
        }
        public void ResetPath() { corners = new Vector3[0]; next = 0; }

        internal void Tick(float deltaTime)
        {
            if (m_Destroyed || !enabled || !gameObject.activeInHierarchy || isStopped || !hasPath) return;
            // As Unity's: it stops a little inside the stopping distance and keeps its path there.
            float budget = Math.Min(speed * deltaTime, remainingDistance - stoppingDistance + StopInside);
            while (budget > 1e-6f && next < corners.Length)
            {
                var from = transform.position;
                var to = corners[next];
                var dir = to - from;
                // The agent faces its heading at once and moves at full speed from the first
                // frame, because angularSpeed and acceleration are never read. Unity's agent turns
                // and speeds up gradually.
                if (updateRotation && Math.Abs(dir.x) + Math.Abs(dir.z) > 1e-4f) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
                float d = dir.magnitude;
                if (d <= budget) { transform.position = to; budget -= d; next++; }
                else { transform.position = Vector3.MoveTowards(from, to, budget); budget = 0f; }
            }
        }
        const float StopInside = 0.01f;
    }
}
