/*
 * Clears the current camera's target with the skybox before each render, and clears depth when
 * clearDepth is set.
 */
using UnityEngine;

namespace PeldaRia.AR {
    public class ClearWithSkybox : MonoBehaviour {
        public bool clearDepth = true;

        void OnPreRender() {
            GL.ClearWithSkybox(clearDepth, Camera.current);
        }
    }

}
