/*
 * Holds four camera projection values that can be copied, or blended component by component with
 * Mathf.Lerp, which clamps t to the range 0 to 1.
 */
using System;
using UnityEngine;

namespace PeldaRia.AR {
    [Serializable]
    public class CameraProjectionParameters {
        public float alpha;
        public float beta;
        public float cx;
        public float cy;

        public CameraProjectionParameters Clone() => new CameraProjectionParameters {
            alpha = alpha,
            beta = beta,
            cx = cx,
            cy = cy,
        };

        public static CameraProjectionParameters Lerp(CameraProjectionParameters a, CameraProjectionParameters b, float t) => new CameraProjectionParameters {
            alpha = Mathf.Lerp(a.alpha, b.alpha, t),
            beta = Mathf.Lerp(a.beta, b.beta, t),
            cx = Mathf.Lerp(a.cx, b.cx, t),
            cy = Mathf.Lerp(a.cy, b.cy, t),
        };
    }
}
