/*
 * Shared static math for smoothing and angles. Flow moves a value toward a target by a fraction
 * scaled by frame time. Fade moves it linearly at a fixed rate and clamps at the target. The
 * angular variants first shift the angles by full turns so the move takes the shorter way round.
 * Table-based sine and cosine read a 360-entry table filled in Awake, so they return 0 until an
 * H_math component has woken.
 */
using UnityEngine;

public class H_math : MonoBehaviour {
    /// <summary>
    /// Falls back to scaled deltaTime when the unscaled frame lasted over a second, so one long
    /// stall does not produce a huge step.
    /// </summary>
    static private float UnscaledDeltaTime {
        get {
            return Time.unscaledDeltaTime > 1f ? Time.deltaTime : Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// sincostable[i] holds the sine of i degrees, for whole degrees 0 to 359.
    /// </summary>
    static float[] sincostable = new float[360];

    public static float PI2 = 6.2831855f;
    public const float Dgr2Rad = 0.017453292f;
    public const float Rad2Dgr = 57.29578f;
    public static float PI = 3.1415927f;
    public static float PI05 = 1.5707964f;

    public static Quaternion ZeroAngle = Quaternion.Euler(0, 0, 0);

    /// <summary>
    /// Converts to screen fractions shifted so the screen center is (0,0) and the edges are at
    /// ±0.5, while z keeps the camera depth. On a 1920×1080 screen, pixel (1440, 540) becomes
    /// (0.25, 0).
    /// </summary>
    public static Vector3 WorldToScreenPos(Vector3 coord) {
        Vector3 vec;
        vec = H_camera.CurCamera.GetComponent<Camera>().WorldToScreenPoint(coord);
        vec.x /= Screen.width;
        vec.y /= Screen.height;
        vec.x -= 0.5f;
        vec.y -= 0.5f;
        return vec;
    }


    public static bool In(int item, params int[] items) {
        for (int i = 0; i < items.Length; i++) {
            if (item == items[i]) {
                return (true);
            }
        }
        return (false);
    }


    /// <summary>
    /// Atan2 takes the x difference first, so the angle of the vector from to toward from is
    /// measured from +y toward +x; from (1,0) to (0,0) gives π/2.
    /// </summary>
    public static float GetAngle2D(float fromx, float fromy, float tox, float toy) {
        float angle = Mathf.Atan2(fromx - tox, fromy - toy);

        return (angle);
    }


    public static void Limit(ref float Value, float min, float max) {
        if (Value < min) {
            Value = min;
        } else
        if (Value > max) {
            Value = max;
        }
    }


    public static float RADsin(float corner) {
        // Radians become whole degrees truncated toward zero, then wrapped into 0..359. For
        // example, -π/2 gives -90, which wraps to 270 and reads sin 270° = -1.
        int _corner = (int)((corner / Mathf.PI) * 180);
        _corner %= 360;
        if (_corner < 0)
            _corner += 360;

        return sincostable[_corner];
    }

    public static float RADcos(float corner) {
        // Adds 90 degrees because cos x equals sin(x + 90°); 0 rad reads entry 90, giving 1.
        int _corner = (int)((corner / Mathf.PI) * 180 + 90);
        _corner %= 360;
        if (_corner < 0)
            _corner += 360;

        return sincostable[_corner];
    }

    public static float GRADsin(float corner) {
        int _corner = (int)(corner);
        _corner %= 360;
        if (_corner < 0)
            _corner += 360;

        return sincostable[_corner];
    }

    public static float GRADcos(float corner) {
        int _corner = (int)(corner + 90);
        _corner %= 360;
        if (_corner < 0)
            _corner += 360;

        return sincostable[_corner];
    }


    public static float FindDistance3D(Vector3 p1, Vector3 p2) {
        return Vector3.Distance(p1, p2);
    }

    public static float FindDistance2D(Vector2 p1, Vector2 p2) {
        return Vector2.Distance(p1, p2);
    }

    /// <summary>
    /// Returns the squared distance, with no square root, useful only for comparisons; (0,0,0) to
    /// (3,4,0) gives 25.
    /// </summary>
    public static float FindDistance3D_opt(Vector3 p1, Vector3 p2) {
        float dx = p2.x - p1.x;
        float u1 = dx * dx;
        float dy = p2.y - p1.y;
        float u2 = dy * dy;
        float dz = p2.z - p1.z;
        float u3 = dz * dz;
        return (u1 + u2 + u3);
    }

    public static float FindDistance2D_opt(Vector2 p1, Vector2 p2) {
        float dx = p2.x - p1.x;
        float u1 = dx * dx;
        float dy = p2.y - p1.y;
        float u2 = dy * dy;
        return (u1 + u2);
    }

    /// <summary>
    /// Same rotation as RotPointInLocalSpace but using one-degree table values; rotating (1,0) by
    /// π/2 gives (0,-1).
    /// </summary>
    public static void RotPointInLocalSpace_optSinCos(ref float localX, ref float localY, float rot) {
        float _sin = RADsin(rot);
        float _cos = RADcos(rot);


        float _x = localX;
        float _y = localY;

        localX = (_x * _cos + _y * _sin);
        localY = (_y * _cos - _x * _sin);
    }


    public static void RotPointInLocalSpace(ref float localX, ref float localY, float rot) {
        float _sin = Mathf.Sin(rot);
        float _cos = Mathf.Cos(rot);


        float _x = localX;
        float _y = localY;

        localX = (_x * _cos + _y * _sin);
        localY = (_y * _cos - _x * _sin);
    }

    public static void AngularFlow_RAD(ref float who, float to, int mul, int div) {
        // Lifts to to at least 2π and lowers who to at most 2π. It then raises who by full turns
        // until the gap is within π, so Flow takes the short way, and who is left unwrapped.
        while (to < PI2)
            to += PI2;
        while (who > PI2)
            who -= PI2;

        while (to - who > PI)
            who += PI2;

        Flow(ref who, to, mul, div);
    }
    public static void AngularFlow_GRAD(ref float who, float to, int mul, int div, bool isUnscaledTime = false) {
        // With who 350 and to 10, to becomes 370 and the flow runs from 350 up to 370. With who 10
        // and to 350, to becomes 710 and who 730, so who ends near 710 rather than in 0..360.
        while (to < 360)
            to += 360;
        while (who > 360)
            who -= 360;

        while (to - who > 180)
            who += 360;

        Flow(ref who, to, mul, div, isUnscaledTime);
    }

    /// <summary>
    /// Same wrapping, followed by the speed form of Flow.
    /// </summary>
    public static void AngularFlow_GRAD(ref float who, float to, float speed, bool isUnscaledTime = false) {
        while (to < 360)
            to += 360;
        while (who > 360)
            who -= 360;

        while (to - who > 180)
            who += 360;

        Flow(ref who, to, speed, isUnscaledTime);
    }

    /// <summary>
    /// Same wrapping, but FlowTF scales by H_Core.TF instead of frame time.
    /// </summary>
    public static void AngularFlow_GRAD_TF(ref float who, float to, int mul, int div) {
        while (to < 360)
            to += 360;
        while (who > 360)
            who -= 360;

        while (to - who > 180)
            who += 360;

        FlowTF(ref who, to, mul, div);
    }

    /// <summary>
    /// Returns only the signed step. Both angles are wrapped into [0, 2π), and whichever difference
    /// (plain, +2π or -2π) has magnitude below π picks the direction; 0 comes back when the target
    /// is within one step. For example, who 6.2, to 0.1 and step 0.1 give dif2 ≈ 0.183, so the
    /// result is +0.1. A gap of exactly π matches none of the three and returns 0.
    /// </summary>
    public static float AngularInterpol_RAD_noTimeFactor(float who, float to, float noTimeFactor) {
        float _res = 0;

        while (who < 0f)
            who += PI2;
        while (who >= PI2)
            who -= PI2;
        while (to < 0f)
            to += PI2;
        while (to >= PI2)
            to -= PI2;

        float dif1 = to - who;
        float dif2 = (to + PI2) - who;
        float dif3 = (to - PI2) - who;

        if (Mathf.Abs(dif1) < PI)
        {
            if (dif1 < 0)
            {
                if (dif1 + noTimeFactor < 0)
                    _res = -noTimeFactor;
                else
                    _res = 0;
            }
            else
            {
                if (dif1 - noTimeFactor > 0)
                    _res = noTimeFactor;
                else
                    _res = 0;
            }
        }
        else if (Mathf.Abs(dif2) < PI)
        {
            if (dif2 < 0)
            {
                if (dif2 + noTimeFactor < 0)
                    _res = -noTimeFactor;
                else
                    _res = 0;
            }
            else
            {
                if (dif2 - noTimeFactor > 0)
                    _res = noTimeFactor;
                else
                    _res = 0;
            }
        }
        else if (Mathf.Abs(dif3) < PI)
        {
            if (dif3 < 0)
            {
                if (dif3 + noTimeFactor < 0)
                    _res = -noTimeFactor;
                else
                    _res = 0;
            }
            else
            {
                if (dif3 - noTimeFactor > 0)
                    _res = noTimeFactor;
                else
                    _res = 0;
            }
        }
        return _res;
    }

    /// <summary>
    /// Chooses direction the same way as the no-time-factor version, but the step is a per-second
    /// rate times frame time. It changes who in place and snaps it to the wrapped target once
    /// within one step.
    /// </summary>
    public static void AngularInterpol_RAD(ref float who, float to, float stepAutoTF, bool isUnscaledTime = false) {
        float t = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;
        stepAutoTF *= t;
        float _res = 0;

        while (who < 0f)
            who += PI2;
        while (who >= PI2)
            who -= PI2;
        while (to < 0f)
            to += PI2;
        while (to >= PI2)
            to -= PI2;

        float dif1 = to - who;
        float dif2 = (to + PI2) - who;
        float dif3 = (to - PI2) - who;


        if (Mathf.Abs(dif1) < PI)
        {
            if (dif1 < 0)
            {
                if (dif1 + stepAutoTF < 0)
                    _res = -stepAutoTF;
                else
                    _res = 0;
            }
            else
            {
                if (dif1 - stepAutoTF > 0)
                    _res = stepAutoTF;
                else
                    _res = 0;
            }
        }
        else if (Mathf.Abs(dif2) < PI)
        {
            if (dif2 < 0)
            {
                if (dif2 + stepAutoTF < 0)
                    _res = -stepAutoTF;
                else
                    _res = 0;
            }
            else
            {
                if (dif2 - stepAutoTF > 0)
                    _res = stepAutoTF;
                else
                    _res = 0;
            }
        }
        else if (Mathf.Abs(dif3) < PI)
        {
            if (dif3 < 0)
            {
                if (dif3 + stepAutoTF < 0)
                    _res = -stepAutoTF;
                else
                    _res = 0;
            }
            else
            {
                if (dif3 - stepAutoTF > 0)
                    _res = stepAutoTF;
                else
                    _res = 0;
            }
        }

        // Zero also covers a gap of exactly π, which snaps straight to the target.
        if (_res == 0)
        {
            who = to;
        }
        else
        {
            who += _res;
        }
    }

    public static void Flow(ref float who, float to, float mul, int div, bool isUnscaledTime = false) {
        float t = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;
        // Moves toward (who·mul + to)/div at ten times the frame time, and settles on to only when
        // div = mul + 1. With mul 1, div 2, who 0, to 10 and a 0.02 s frame, who goes 0 + 5·0.2 =
        // 1.
        who = who + (((who * mul + to) / div) - who) * t * 10;
    }
    public static void Flow(ref float who, float to, float speed = 10, bool isUnscaledTime = false) {
        float t = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;
        // Moves half the gap times frame time times speed; at speed 10 and 0.02 s this closes 10%
        // of the gap per frame.
        who = who + ((who + to)/2f - who) * t * speed;
    }

    public static void FlowTF(ref float who, float to, int mul, int div) {
        // Same rule as the mul/div Flow, scaled by H_Core.TF in place of frame time.
        who = who + (((who * mul + to) / div) - who) * H_Core.TF * 10;
    }


    public static void Flow(ref Vector3 who, Vector3 to, int mul, int div, bool isUnscaledTime = false) {
        // Applies the mul/div rule to each component with the same factor.
        float t = (isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime) * 10;
        who.x = who.x + (((who.x * mul + to.x) / div) - who.x) * t;
        who.y = who.y + (((who.y * mul + to.y) / div) - who.y) * t;
        who.z = who.z + (((who.z * mul + to.z) / div) - who.z) * t;
    }

    public static void Flow(ref Vector2 who, Vector2 to, int mul, int div, bool isUnscaledTime = false) {
        float t = (isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime) * 10;
        who.x = who.x + (((who.x * mul + to.x) / div) - who.x) * t;
        who.y = who.y + (((who.y * mul + to.y) / div) - who.y) * t;
    }

    public static void FlowNoTimeFactor(ref float who, float to, int mul, int div) {
        // Takes one fixed step per call, so the speed depends on how often it is called.
        who = ((who * mul + to) / div);
    }

    /// <summary>
    /// Moves linearly by StepAutoTF per second and clamps, so it never passes to, and equal values
    /// stay put. Fading 3 toward 0 at 15 per second over a 0.02 s frame gives 2.7.
    /// </summary>
    public static void Fade(ref float who, float to, float StepAutoTF, bool isUnscaledTime = false) {
        float t = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;
        if (who < to)
        {
            who += StepAutoTF * t;

            if (who > to)
            {
                who = to;
            }
        }
        else
        if (who > to)
        {
            who -= StepAutoTF * t;
            if (who < to)
            {
                who = to;
            }
        }
    }

    /// <summary>
    /// Same clamped linear step, scaled by H_Core.TF.
    /// </summary>
    public static void FadeTF(ref float who, float to, float StepIndependTF) {
        if (who < to)
        {
            who += StepIndependTF * H_Core.TF;

            if (who > to)
            {
                who = to;
            }
        }
        else
        if (who > to)
        {
            who -= StepIndependTF * H_Core.TF;

            if (who < to)
            {
                who = to;
            }
        }
    }


    /// <summary>
    /// Fills the sine table; every H_math that wakes rewrites the same static values.
    /// </summary>
    void Awake() {
        for (int i = 0; i < 360; i++) {
            sincostable[i] = Mathf.Sin(Mathf.Deg2Rad * i);
        }
    }
}
