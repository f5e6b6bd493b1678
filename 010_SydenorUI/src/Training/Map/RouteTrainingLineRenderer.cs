using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using PeldaRia.UI.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Training.Map
{
    /// <summary>
    /// Renders the route as a smoothed line colored by slope, plus a raised
    /// proximity line around the rider's current position.
    /// </summary>
    public class RouteTrainingLineRenderer : MonoBehaviourWithLog
    {
        private LineRenderer lineRenderer;
        private Material lineRendererMaterial;

        private LineRenderer proximityLineRenderer;
        private Material proximityLineRendererMaterial;
        
        [SerializeField]
        private float proximityLineHeightOffset = 2f;
        
        /// <summary>
        /// Each route segment becomes this many interpolated points. With 10, a line of N points
        /// renders 1 + 10*(N-1) positions.
        /// </summary>
        private int smoothSegments = 10;
        /// <summary>
        /// Distance on each side of the rider covered by the proximity line, in the same units as
        /// RouteGeometryPointData.Distance.
        /// </summary>
        private const double ProximityRange = 1000;

        private IReadOnlyList<RouteGeometryPointData> cachedRouteGeometry;
        private List<Vector3> cachedRoutePoints;
        private List<Color> cachedSegmentColors;

        // Line rendering parameters
        private const float BaseLineThickness = 4f;
        private const float MinLineThickness = 2f;
        private const float MaxLineThickness = 10f;


        private void Awake()
        {
            lineRenderer = gameObject.AddComponent<LineRenderer>();

            lineRenderer.widthMultiplier = BaseLineThickness;

            // The main line is tinted white at 60% alpha, so the slope texture shows through
            // semi-transparent.
            lineRendererMaterial = new Material(Shader.Find("UI/Unlit/Transparent"));
            lineRendererMaterial.color = new Color(1f, 1f, 1f, 0.6f);

            var line2 = new GameObject("ProximityLineRenderer");
            line2.transform.parent = transform;
            proximityLineRenderer = line2.AddComponent<LineRenderer>();
            proximityLineRenderer.widthMultiplier = 5f;
            proximityLineRendererMaterial = new Material(Shader.Find("Unlit/Texture"));
            proximityLineRenderer.material = proximityLineRendererMaterial;
            proximityLineRenderer.positionCount = 0;

        }

        /// <summary>
        /// Updates the complete route rendered by this component. ProximityLineRenderer retains it's points, because it is a subset of the
        /// route, and can be calculated from just the route points, and a starting index.
        /// </summary>
        public void UpdatePoints(IReadOnlyList<RouteGeometryPointData> routeGeometry, List<Vector3> points)
        {
            // Fewer than two points cannot make a line. The previous cache and the drawn line are
            // kept.
            if (points == null || points.Count < 2)
                return;

            cachedRouteGeometry = routeGeometry;
            cachedRoutePoints = points;
            cachedSegmentColors = BelsadexMapUtils.GetSlopeSegmentColorsFromRoute(routeGeometry);

            // Uses index 0 to Count-1, so the segment colours span the whole route.
            RenderLineSegment(lineRenderer, lineRendererMaterial, points.ToArray(), 0, points.Count - 1);
        }

        /// <summary>
        /// Updates the proximityLineRenderer to be a subset of the route.
        /// </summary>
        /// <param name="riderDistance">Current position of the rider</param>
        public void UpdateProximityLine(double riderDistance)
        {
            if (!IsDataCached())
            {
                proximityLineRenderer.positionCount = 0;
                return;
            }

            // The start distance is clamped at 0. The end is not clamped, because
            // FindIndexByDistance returns the last index for any distance past the end.
            double proximityStartDistance = Math.Max(0, riderDistance - ProximityRange);
            double proximityEndDistance = riderDistance + ProximityRange;
            int startIndex = FindIndexByDistance(cachedRouteGeometry, proximityStartDistance);
            int endIndex = FindIndexByDistance(cachedRouteGeometry, proximityEndDistance);
            int playerIndex = FindIndexByDistance(cachedRouteGeometry, riderDistance);

            // An empty range, for example when the rider is at the last point, hides the proximity
            // line.
            if (startIndex < 0 || endIndex < 0 || startIndex >= endIndex)
            {
                proximityLineRenderer.positionCount = 0;
                return;
            }

            var proximityPoints = ExtractProximityLinePoints(startIndex, endIndex, playerIndex);
            RenderLineSegment(proximityLineRenderer, proximityLineRendererMaterial, proximityPoints, startIndex, endIndex);
        }

        /// <summary>
        /// For the dynamic camera distance we call this function to dynamically adjust the thickness of the lineRenderers
        /// </summary>
        /// <param name="cameraDistanceRatio">Zoom factor computed using new distance divided by previous distance</param>
        public void UpdateLineThickness(float cameraDistanceRatio)
        {
            // Example: ratio 2 gives 4*2=8. Ratio 5 would give 20, which is clamped to 10. The
            // proximity line stays 1 wider so it sits visibly over the route.
            var newThickness = Mathf.Clamp(BaseLineThickness * cameraDistanceRatio, MinLineThickness, MaxLineThickness);
            lineRenderer.widthMultiplier = newThickness;
            proximityLineRenderer.widthMultiplier = lineRenderer.widthMultiplier + 1;
        }

        /// <summary>
        /// Encapsulates the logic to render a part of the line.
        /// </summary>
        /// <param name="targetRenderer">The renderer whose positions are going to be updated</param>
        /// <param name="targetMaterial">Material assigned to the renderer</param>
        /// <param name="linePoints">The new points which define the new shape of the line</param>
        /// <param name="startIndex">Start segment's index of the whole route</param>
        /// <param name="endIndex">End segment's index of the whole route</param>
        private void RenderLineSegment(LineRenderer targetRenderer, Material targetMaterial, Vector3[] linePoints,
            int startIndex, int endIndex)
        {
            if (linePoints.Length < 2)
            {
                targetRenderer.positionCount = 0;
                return;
            }

            // set up the visuals
            float totalDistance = GetTotalDistance(linePoints, out var accumulatedSegmentDistances);

            var smoothedPoints = SmoothLine(linePoints);
            targetRenderer.positionCount = smoothedPoints.Length;
            targetRenderer.SetPositions(smoothedPoints);

            var segmentColors = ExtractColorsForSegment(startIndex, endIndex);

            if (segmentColors.Count > 0)
                ApplyColorToLineRenderer(
                    targetRenderer,
                    targetMaterial,
                    segmentColors,
                    totalDistance,
                    accumulatedSegmentDistances
                );
        }

        /// <summary>
        /// Smoothening line points don't change the total distance of the line, so it's fine to use the same accumulatedDistance.
        /// This function returns basically a subset of the already smoothened points.
        /// </summary>
        private Vector3[] ExtractProximityLinePoints(int startIndex, int endIndex, int playerIndex)
        {
            // Clamping to the cached point count guards against the geometry list being longer
            // than the point list.
            int max = Mathf.Min(endIndex, cachedRoutePoints.Count - 1);
            var linePositions = new Vector3[max - startIndex + 1];

            for (int i = startIndex; i <= max; ++i)
            {
                float t;
                if (i < playerIndex)
                {
                    // Points before the rider rise from 0 toward 0.5 of the offset. Note that
                    // InverseLerp here runs from index 0, not from startIndex.
                    t = Mathf.InverseLerp(0, playerIndex, i) * 0.5f; //moving from playerIndex down to middle

                } else
                {
                    // From the rider onward, the height goes from full offset at playerIndex down
                    // to 0 at max. When max equals playerIndex, InverseLerp returns 0.
                    t = Mathf.InverseLerp(max, playerIndex, i); //moving up from middle to proximity line end
                }

                float heightOffset = proximityLineHeightOffset * t;
                linePositions[i - startIndex] = cachedRoutePoints[i] + Vector3.up * heightOffset;
            }

            return linePositions;
        }

        private bool IsDataCached()
        {
            return cachedRouteGeometry != null && cachedRoutePoints != null && cachedRoutePoints.Count >= 2 &&
                   cachedSegmentColors != null;
        }

        private List<Color> ExtractColorsForSegment(int startIndex, int endIndex)
        {
            var segmentColors = new List<Color>();
            // The colour count is one fewer than the point range, one colour per segment, and
            // stops at the end of the cached colours.
            for (var i = startIndex; i < endIndex && i < cachedSegmentColors.Count; i++)
            {
                segmentColors.Add(cachedSegmentColors[i]);
            }

            return segmentColors;
        }

        private void ApplyColorToLineRenderer(
            LineRenderer targetLineRenderer,
            Material targetMaterial,
            List<Color> segmentColors,
            float totalLength,
            float[] accumulatedDistances)
        {
            if (targetLineRenderer.positionCount < 2 || segmentColors is not { Count: > 0 })
            {
                return;
            }

            if (accumulatedDistances == null || accumulatedDistances.Length < 2)
            {
                return;
            }

            if (totalLength <= 0)
            {
                return;
            }

            var gradientTexture =
                CreateGradientTexture(segmentColors, totalLength, accumulatedDistances);

            // Destroy old texture to avoid memory leaks
            if (targetMaterial.mainTexture != null)
                Destroy(targetMaterial.mainTexture);

            targetMaterial.mainTexture = gradientTexture;
            targetLineRenderer.material = targetMaterial;
            targetLineRenderer.textureMode = LineTextureMode.Stretch;
            targetLineRenderer.startColor = Color.white;
            targetLineRenderer.endColor = Color.white;
        }

        /// <summary>
        /// Helper function to extract a list of geometryData from a specific distance.
        /// This is dependent on the FIRST route geometry being StartSegment, not first Geometry! 
        /// </summary>
        /// <param name="geometry">The GeometryData of the given route</param>
        /// <param name="targetDistance">The distance from the start of the route</param>
        /// <returns>Index of the geometry (or segment) closest to the target distance</returns>
        private int FindIndexByDistance(IReadOnlyList<RouteGeometryPointData> geometry, double targetDistance)
        {
            if (geometry == null || geometry.Count == 0)
                return -1;

            int startIndex = 0;
            int endIndex = geometry.Count - 1;

            // A lower-bound binary search. It returns the first index whose Distance is at least
            // the target, or the last index if none is. This requires Distance to be
            // non-decreasing.
            while (startIndex < endIndex)
            {
                int midPoint = startIndex + (endIndex - startIndex) / 2;

                if (geometry[midPoint].Distance < targetDistance)
                {
                    startIndex = midPoint + 1;
                }
                else
                {
                    endIndex = midPoint;
                }
            }

            return startIndex;
        }

        /// <summary>
        /// Smoothes line using Catmul-Rom interpolation.
        /// </summary>
        private Vector3[] SmoothLine(Vector3[] points)
        {
            if (points.Length < 2)
                return points;

            var smoothed = new System.Collections.Generic.List<Vector3>();

            for (int i = 0; i < points.Length - 1; i++)
            {
                // At the ends, the missing neighbour is replaced by duplicating the endpoint so
                // the curve still passes through the first and last points.
                Vector3 p0 = i > 0 ? points[i - 1] : points[i];
                Vector3 p1 = points[i];
                Vector3 p2 = points[i + 1];
                Vector3 p3 = i < points.Length - 2 ? points[i + 2] : points[i + 1];

                // The first point is added only once. Each segment then adds t from
                // 1/smoothSegments up to 1, ending exactly on p2.
                if (i == 0)
                    smoothed.Add(p1);

                for (int j = 1; j <= smoothSegments; j++)
                {
                    float t = j / (float)smoothSegments;
                    Vector3 interpolated = CatmullRomInterpolate(p0, p1, p2, p3, t);
                    smoothed.Add(interpolated);
                }
            }

            return smoothed.ToArray();
        }

        /// <summary>
        /// Traditional Catmul-Rom interpolation.
        /// </summary>
        private Vector3 CatmullRomInterpolate(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;

            return 0.5f * ((2f * p1) +
                          (-p0 + p2) * t +
                          (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 +
                          (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
        }

        /// <summary>
        /// Calculates the total length of the line, and gives back every preceding distance as an array.
        /// </summary>
        private float GetTotalDistance(Vector3[] linePositions, out float[] accumulatedDistance)
        {
            float totalLength = 0;
            accumulatedDistance = new float[linePositions.Length];
            // Just overriding it anyway, so whatever
            accumulatedDistance[0] = 0;

            for (var i = 1; i < linePositions.Length; i++)
            {
                var length = Vector3.Distance(linePositions[i - 1], linePositions[i]);
                totalLength += length;
                accumulatedDistance[i] = totalLength;
            }

            return totalLength;
        }

        /// <summary>
        /// Creates the texture as close as possible to the actual distance of the texture.
        /// </summary>
        private Texture2D CreateGradientTexture(List<Color> segmentColors, float totalLength, float[] dists)
        {
            // Four pixels per segment colour, clamped to between 128 and 4096. For example, 10
            // colours give 40, which is raised to 128.
            int textureWidth = Mathf.Clamp(segmentColors.Count * 4, 128, 4096);


            var texture = new Texture2D(textureWidth, 1, TextureFormat.RGBA32, false);
            texture.wrapMode = TextureWrapMode.Clamp;
            // Point filtering keeps hard colour boundaries between slope segments instead of
            // blending them.
            texture.filterMode = FilterMode.Point;
            var pixels = GenerateSegmentColorPixels(segmentColors, textureWidth, totalLength, dists);

            texture.SetPixels(pixels);
            texture.Apply();

            return texture;
        }

        private Color[] GenerateSegmentColorPixels(List<Color> segmentColors, int textureWidth, float totalLength,
            float[] segmentDistances)
        {
            var pixels = new Color[textureWidth];
            int currentSegment = 0;

            for (var i = 0; i < textureWidth; ++i)
            {
                var distAtI = (float)i / textureWidth * totalLength;

                // get the current segment we are inside
                while (currentSegment < segmentDistances.Length - 2 &&
                       distAtI > segmentDistances[currentSegment + 1])
                {
                    currentSegment++;
                }

                // Guards against there being fewer colours than distance segments. The last colour
                // repeats.
                var colorIndex = Mathf.Min(currentSegment, segmentColors.Count - 1);
                pixels[i] = segmentColors[colorIndex];
            }

            return pixels;
        }

        protected void OnDestroy()
        {
            // The materials and gradient textures were created at runtime, so they are destroyed
            // here along with the component.
            if (lineRendererMaterial != null)
            {
                if (lineRendererMaterial.mainTexture != null)
                {
                    Destroy(lineRendererMaterial.mainTexture);
                }

                Destroy(lineRendererMaterial);
            }
            if (proximityLineRendererMaterial != null)
            {
                if (proximityLineRendererMaterial.mainTexture != null)
                {
                    Destroy(proximityLineRendererMaterial.mainTexture);
                }

                Destroy(proximityLineRendererMaterial);
            }
        }

    }
}
