/*
 * Loads rider and shadow prefabs from fixed Resources paths. Each call goes to Resources.Load,
 * which returns null when no asset is at the path.
 */
using PeldaRia.Assetbundles;
using UnityEngine;

namespace PeldaRia.AR
{
    public static class ARModelLoader
    {
        const string BikerMale = "Models/Biker/MaleSkeleton";
        const string BikerTrainingMale = "Models/Biker/MaleSkeletonTraining";
        const string BikerFemale = "Models/Biker/FemaleSkeleton";
        const string BikerTrainingFemale = "Models/Biker/FemaleSkeletonTraining";

        const string BikerTrainingBasicShadow = "Models/Biker/BasicRiderShadow";
        const string BikerTrainingAmbientShadow = "Models/Biker/BasicRiderShadowAO";

        public static GameObject GetBikerMalePrefab()
        {
            return Resources.Load<GameObject>(BikerMale);
        }

        public static GameObject GetBikerMaleTrainingPrefab()
        {
            return Resources.Load<GameObject>(BikerTrainingMale);
        }

        public static GameObject GetBikerFemalePrefab()
        {
            return Resources.Load<GameObject>(BikerFemale);
        }

        public static GameObject GetBikerFemaleTrainingPrefab()
        {
            return Resources.Load<GameObject>(BikerTrainingFemale);
        }

        public static GameObject GetBikerBasicShadowPrefab()
        {
            return Resources.Load<GameObject>(BikerTrainingBasicShadow);
        }

        public static GameObject GetBikerAmbientShadowPrefab()
        {
            return Resources.Load<GameObject>(BikerTrainingAmbientShadow);
        }

        /// <summary>
        /// Both runner getters return null, so callers must handle a missing runner prefab.
        /// </summary>
        public static GameObject GetRunnerMaleTrainingPrefab()
        {
            return null;
        }

        public static GameObject GetRunnerFemaleTrainingPrefab()
        {
            return null;
        }
    }
}
