/*
 * Shared constants: delegates that return fixed boolean, vector and rotation values for use
 * wherever a Func is expected, and frame interval lengths in seconds.
 */
using System;
using UnityEngine;

namespace GameBasic
{
    /// <summary>
    /// 常量
    /// </summary>
    public class ConstValue
    {
        /// <summary>
        /// These are static fields, not readonly, so assigning any of them changes the value seen
        /// by every caller.
        /// </summary>
        public static Func<bool> TRUE = BoolFunc.TRUE;
        public static Func<bool> FALSE = BoolFunc.FALSE;

        public static Func<Vector2> ZERO2 = Zero2;
        public static Func<Vector3> ZERO = Zero3;
        public static Func<Vector3> ONE = () => Vector3.one;

        public static Func<Vector2> ONE2 = () => Vector2.one;
        public static Func<Quaternion> IDENTITY = () => Quaternion.identity;

        /// <summary>
        /// Each value is 1/fps seconds, for example 0.2 = 1/5.
        /// </summary>
        public const float TIME_FPS_1 = 1.0f;
        public const float TIME_FPS_2 = 0.5f;
        public const float TIME_FPS_5 = 0.2f;
        public const float TIME_FPS_10 = 0.1f;
        public const float TIME_FPS_16 = 1 / 16.0f;
        /// <summary>
        /// These two are rounded literals, 1/24 ≈ 0.0417 and 1/30 ≈ 0.0333, while TIME_FPS_16 is
        /// computed exactly.
        /// </summary>
        public const float TIME_FPS_24 = 0.042f;
        public const float TIME_FPS_30 = 0.033f;

        public static float Zero()
        {
            return 0.0f;
        }
        public static Vector2 Zero2()
        {
            return Vector2.zero;
        }
        public static Vector3 Zero3()
        {
            return Vector3.zero;
        }
    }
}
