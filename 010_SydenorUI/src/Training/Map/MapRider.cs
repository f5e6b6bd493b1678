/*
 * Draws one rider as a flattened sphere primitive under this object, coloured by rider type. Awake
 * builds the sphere and a material, preferring an unlit colour shader and falling back to
 * Standard. SetRiderType then tints the material, and GetRiderIconScale turns a camera distance
 * ratio into a clamped X/Z scale.
 */
using PeldaRia.UI.Controller;
using PeldaRia.Logging;
using UnityEngine;
using Sydenor.UI.Common.Consts;

namespace Sydenor.UI.Training.Map
{
    public class MapRider : MonoBehaviourWithLog
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Base X and Z scale; Y stays 1, so the sphere is squashed into a disc.
        /// </summary>
        private const float BaseSphereScale = 10.0f;
        [SerializeField] private float minIconScale = 5.0f;
        [SerializeField] private float maxIconScale = 20.0f;
        private Material sphereMaterial;
        private Transform sphereTransform;
        public Transform SphereTransform => sphereTransform;

        private void Awake()
        {
            sphereTransform = CreateSphere();
            sphereMaterial = CreateMaterial("Unlit/Color") ?? CreateMaterial("Standard");

            // Without a material, the sphere keeps its default one and SetRiderType does nothing.
            if (sphereMaterial == null)
            {
                Log.Info("MapRider: No suitable shader found.");
                return;
            }

            sphereTransform.GetComponent<MeshRenderer>().material = sphereMaterial;
        }

        public void SetRiderType(MapRiderType riderType)
        {
            if (sphereMaterial == null)
            {
                return;
            }

            if (riderType == MapRiderType.MainRider)
            {
                // One queue step past the shader default makes the main rider draw after other
                // icons that use the shader's own queue.
                sphereMaterial.renderQueue = sphereMaterial.shader.renderQueue + 1;
            }

            sphereMaterial.color = GetRiderIconColor(riderType);
        }

        public Vector3 GetRiderIconScale(float distanceRatio)
        {
            // Ratio 1 gives 10; 0.3 gives 3, which is raised to 5; 2.5 gives 25, which is capped
            // at 20.
            float scaleValue = BaseSphereScale * distanceRatio;
            scaleValue = Mathf.Clamp(scaleValue, minIconScale, maxIconScale);

            return new Vector3(scaleValue, 1f, scaleValue);
        }

        private Transform CreateSphere()
        {
            GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            sphere.transform.SetParent(transform);
            sphere.transform.localScale = new Vector3(BaseSphereScale, 1f, BaseSphereScale);

            return sphere.transform;
        }

        private Material CreateMaterial(string shaderName)
        {
            var shader = Shader.Find(shaderName);
            if (shader == null)
            {
                Log.Info(string.Concat("MapRider: Shader '", shaderName, "' not found."));
                return null;
            }

            return new Material(shader);
        }

        private Color GetRiderIconColor(MapRiderType type)
        {
            return type switch
            {
                MapRiderType.MainRider => Colors.White,
                MapRiderType.FriendRider => Colors.WithAlpha(Colors.Design3.NonContextual.JonquilYellow.Surface, 0.72f),
                _ => Colors.Design3.NonContextual.Eucalyptus.Default
            };
        }
    }
}
