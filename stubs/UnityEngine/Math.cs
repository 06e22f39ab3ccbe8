// Stand-in for Unity's Vector3, Quaternion, Mathf, Random and LayerMask: the members the scripts and
// the start use, with Unity's conventions (Euler angles in Z-X-Y order, degrees, left-handed).
using System;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    /// <summary>
    /// Here a negative t extrapolates past a; Unity clamps t to 0..1, so it would return a.
    /// </summary>
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => t >= 1 ? b : a + (b - a) * t;
    public static Vector3 MoveTowards(Vector3 from, Vector3 to, float step)
    {
        Vector3 d = to - from;
        return d.magnitude <= step ? to : from + d.normalized * step;
    }
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    const float Rad = MathF.PI / 180f;
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public Quaternion normalized
    {
        get
        {
            float m = MathF.Sqrt(x * x + y * y + z * z + w * w);
            return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
        }
    }

    static Quaternion Axis(float deg, float ax, float ay, float az)
    {
        float s = MathF.Sin(deg * Rad / 2);
        return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(deg * Rad / 2));
    }

    /// <summary>Unity's order: z first, then x, then y.</summary>
    public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    public Vector3 eulerAngles
    {
        get
        {
            float sx = Math.Clamp(2 * (w * x - y * z), -1f, 1f);
            float ex = MathF.Asin(sx);
            float ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
            float ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
            return new Vector3(Deg(ex), Deg(ey), Deg(ez));
        }
    }

    static float Deg(float r)
    {
        float d = MathF.Round(r / Rad * 1e4f) / 1e4f % 360f;
        if (d < 0) d += 360f;
        return d == 0 ? 0 : d;
    }

    public static Quaternion Inverse(Quaternion q)
    {
        float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
        return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }

    public static Quaternion LookRotation(Vector3 forward)
    {
        Vector3 f = forward.normalized;
        return Euler(-MathF.Asin(f.y) / Rad, MathF.Atan2(f.x, f.z) / Rad, 0);
    }

    /// <summary>
    /// As with Lerp, t below 0 is not clamped here, unlike Unity's Slerp.
    /// </summary>
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        if (t >= 1) return b;
        float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        float sign = dot < 0 ? -1 : 1;
        dot *= sign;
        float wa = 1 - t, wb = t * sign;
        if (dot < 0.9995f)
        {
            float th = MathF.Acos(dot), s = MathF.Sin(th);
            wa = MathF.Sin((1 - t) * th) / s;
            wb = MathF.Sin(t * th) / s * sign;
        }
        return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb).normalized;
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
        return new Vector3(r.x, r.y, r.z);
    }

    public override string ToString() => eulerAngles.ToString();
}

public static class Mathf
{
    public static float Floor(float f) => MathF.Floor(f);
}

public static class Random
{
    static System.Random rng = new System.Random();
    public static void InitState(int seed) => rng = new System.Random(seed);
    /// <summary>max is excluded.</summary>
    public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
    public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);

    public static Vector3 insideUnitSphere
    {
        get
        {
            Vector3 v;
            do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
            while (v.magnitude > 1);
            return v;
        }
    }
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask m) => m.value;
    public static implicit operator LayerMask(int v) => new LayerMask { value = v };
}
