// Stand-in for Unity's physics (no real solver): box colliders, raycasts, trigger messages,
// rigidbodies that move by their velocity (no gravity, no collisions) and wheel colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>An axis-aligned box around the object's position plus center.</summary>
public class Collider : Component
{
    public bool enabled = true;
    public bool isTrigger;
    public Vector3 center;
    public Vector3 size = new Vector3(1, 1, 1);

    internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    internal (Vector3 min, Vector3 max) Bounds
    {
        get
        {
            Vector3 mid = transform.position + transform.rotation * center;
            // Only center is turned by the rotation: the box stays axis-aligned and ignores the
            // transform's scale, unlike Unity's BoxCollider, which turns and scales with its
            // transform.
            return (mid - size / 2, mid + size / 2);
        }
    }
}

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point;
    public float distance;
}

public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

public class Rigidbody : Component
{
    public bool isKinematic;
    public Vector3 velocity;
    public float mass = 1;

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.deltaTime : 1;
        float m = mode == ForceMode.Force || mode == ForceMode.Impulse ? mass : 1;
        velocity = velocity + force * (dt / m);
    }
}

public class WheelCollider : Component
{
    public float motorTorque;
    public float brakeTorque;
    public float steerAngle;

    /// <summary>The wheel's pose: its transform's, turned by steerAngle about its up axis.</summary>
    public void GetWorldPose(out Vector3 pos, out Quaternion quat)
    {
        pos = transform.position;
        quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
    }
}

public static class Physics
{
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    /// <summary>The nearest live collider whose layer is in layerMask; a ray that starts inside a box misses it.</summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        Vector3 d = direction.normalized;
        foreach (Collider c in Engine.Live<Collider>())
        {
            if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
            float near = 0, far = float.MaxValue;
            var (min, max) = c.Bounds;
            bool miss = false;
            for (int i = 0; i < 3 && !miss; i++)
            {
                float o = Axis(origin, i), v = Axis(d, i), lo = Axis(min, i), hi = Axis(max, i);
                if (System.MathF.Abs(v) < 1e-7f) miss = o < lo || o > hi;
                else
                {
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    near = System.MathF.Max(near, System.MathF.Min(t1, t2));
                    far = System.MathF.Min(far, System.MathF.Max(t1, t2));
                    miss = near > far;
                }
            }
            bool inside = origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y && origin.z > min.z && origin.z < max.z;
            if (miss || inside || near > maxDistance || (hitInfo.collider != null && near >= hitInfo.distance)) continue;
            hitInfo = new RaycastHit { collider = c, point = origin + d * near, distance = near };
        }
        return hitInfo.collider != null;
    }

    static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

    /// <summary>The physics step: bodies move, then trigger pairs that begin or end overlapping are told.</summary>
    internal static void Step()
    {
        foreach (Rigidbody rb in Engine.Live<Rigidbody>())
            if (!rb.isKinematic) rb.transform.position = rb.transform.position + rb.velocity * Time.deltaTime;
        Collider[] cs = Engine.Live<Collider>().Where(c => c.enabled).ToArray();
        var bounds = cs.Select(c => c.Bounds).ToArray();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < cs.Length; i++)
            for (int j = i + 1; j < cs.Length; j++)
            {
                Collider a = cs[i], b = cs[j];
                var ((amin, amax), (bmin, bmax)) = (bounds[i], bounds[j]);
                // No Rigidbody is needed here; Unity sends trigger messages only when at least one
                // of the two colliders has a Rigidbody.
                if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
                    && amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z)
                    now.Add((a, b));
            }
        foreach (var (a, b) in now.Except(touching))
        {
            Engine.Send(a.gameObject, "OnTriggerEnter", b);
            Engine.Send(b.gameObject, "OnTriggerEnter", a);
        }
        foreach (var (a, b) in touching.Except(now))
            if (a.Live && b.Live)
            {
                Engine.Send(a.gameObject, "OnTriggerExit", b);
                Engine.Send(b.gameObject, "OnTriggerExit", a);
            }
        touching = now;
    }
}
