/*
 * Builds a rigged avatar and its bike from separately loaded part models, using the skeleton held
 * by the sibling CharacterMainSkeleton component. Callers queue parts by category, either as
 * pending load tasks or as ready GameObjects. Each Update drains those queues and attaches each
 * finished part: it rebinds skinned meshes to skeleton bones, merges LOD renderers into the
 * skeleton's LODGroup and tints renderers through material property blocks. Applied parts are kept
 * in usedParts by category, and AllRenderers is rebuilt from them. Replacing or dropping a part
 * destroys its objects and reports its asset id through the static PartReleaseAction. Init must
 * run before any part is applied, because every setup path reads mainSkeleton.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using PeldaRia.Assetbundles;
using PeldaRia.AR.Objects;
using PeldaRia.Logging;
using NLog;
using UnityEngine;
using Debug = UnityEngine.Debug;
using System.Threading.Tasks;
using PeldaRia.Utils;

namespace PeldaRia.AR
{
    /// <summary>
    /// Must sit on the same GameObject as a CharacterMainSkeleton, and uses the Animator found
    /// there with GetComponent.
    /// </summary>
    public class ARAvatarSetup : MonoBehaviour
    {
        static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        
        /// <summary>
        /// Categories whose first setup triggers an animator rebind, through
        /// DoInitialAnimatorReset.
        /// </summary>
        static readonly string[] AnimatedCategories = { "head", "body", "shoes", "gloves", "jersey", "socks" };

        /// <summary>
        /// Selects the garage controllers in LoadAnimationController. In Update it also lets a
        /// controller with a different clip count be assigned directly.
        /// </summary>
        public bool GarageAvatar;
        
        /// <summary>
        /// UpdateRenderersAndMaterials replaces this list instead of changing it, so a caller that
        /// kept an earlier AllRenderers result keeps the old list.
        /// </summary>
        private List<Renderer> allRenderers = new List<Renderer>();
        public List<Renderer> AllRenderers => allRenderers;
        /// <summary>
        /// Cleared the first time a part from AnimatedCategories is set up, so that forced rebind
        /// happens only once per instance.
        /// </summary>
        private bool firstTimeAnimatorResetNeeded = true;
        /// <summary>
        /// When true and the avatar is not a garage avatar, every frame change loads the "Male New"
        /// controller, whatever the gender or frame type.
        /// </summary>
        private bool useNewAnimator = false;

        /// <summary>
        /// Applied parts keyed by category. Wheels are stored under the category with "_1" (front)
        /// or "_2" (rear) appended. Values are class instances, so changing a field changes the
        /// stored entry.
        /// </summary>
        private ConcurrentDictionary<string, UsedPartData> usedParts = new ConcurrentDictionary<string, UsedPartData>();

        /// <summary>
        /// Pending loads with the color to apply when they finish. Update polls these and leaves a
        /// task queued until it completes.
        /// </summary>
        private ConcurrentDictionary<string, (Task<GameObject>, Color)> scheduledSetups = new ConcurrentDictionary<string, (Task<GameObject>, Color)>();

        /// <summary>
        /// Already loaded objects waiting for Update to attach them. A completed scheduled load for
        /// the same category takes precedence over them.
        /// </summary>
        private ConcurrentDictionary<string, (GameObject, Color)> existingSetups = new ConcurrentDictionary<string, (GameObject, Color)>();

        /// <summary>
        /// Gender, frame type and a pending flag. SetupPartModelInternal sets the flag for a
        /// "frame" part, and Update clears it when it swaps the controller.
        /// </summary>
        private (string, string, bool) animationSetup = ("", "road", false);
        
        /// <summary>
        /// Assigned in Init. Every wheel, part and LOD path reads it, so none of them may run
        /// before Init.
        /// </summary>
        CharacterMainSkeleton mainSkeleton;

        /// <summary>
        /// Set when a part is added to a skeleton that has an LODGroup. The bounds are then
        /// recalculated once on the next Update.
        /// </summary>
        bool needsRecalculateLodGroups = false;

        bool disableRenderersOnInit = false;

        /// <summary>
        /// Static, so every subscriber gets the asset ids released by every ARAvatarSetup instance,
        /// not just one.
        /// </summary>
        public static Action<string> PartReleaseAction;
        public Action<UsedPartData> PartAddedAction;

        /// <summary>
        /// Applied parts with an asset path are released by id. Pending loads are destroyed and
        /// released once they finish, and queued ready objects are destroyed and released now.
        /// </summary>
        private void OnDestroy()
        {
            // Entries with an empty path are skipped. The front wheel is an instantiated copy with
            // no path, so each wheel pair is released once, through the rear wheel.
            usedParts.Where(x => !string.IsNullOrEmpty(x.Value.AssetPath))
                .ForEach(x => PartReleaseAction?.Invoke(x.Value.AssetPath));
            scheduledSetups.ForEach(x => ReleasePartAfterLoad(x.Value.Item1));
            existingSetups.ForEach(x => ReleasePart(x.Value.Item1));
        }
        /// <summary>
        /// Caches the skeleton and rebuilds AllRenderers from any parts already applied. The flag
        /// passed here applies to every part set up afterwards.
        /// </summary>
        public void Init(bool disableRenderersOnInit=false)
        {
            this.disableRenderersOnInit = disableRenderersOnInit;
            mainSkeleton = gameObject.GetComponent<CharacterMainSkeleton>();
            UpdateRenderersAndMaterials();
        }        
        /// <summary>
        /// For a given category "X", the front wheel goes under "X_1" as a copy of source, and the
        /// rear wheel goes under "X_2" using source itself. The copy is made first, so it is taken
        /// before source is reparented and stripped by the rear-wheel call.
        /// </summary>
        public void SetupWheels(GameObject source, string category, Color color)
        {
            
            Transform t = mainSkeleton.FrontWheelBone;
            SetupWheelInternal(source, category + "_1", color, t.position, t.rotation, t, false);
            t = mainSkeleton.RearWheelBone;
            SetupWheelInternal(source, category + "_2", color, t.position, t.rotation, t, true);
            UpdateRenderersAndMaterials();
        }

        /// <summary>
        /// Only read when a controller is loaded, so a change takes effect at the next frame
        /// change.
        /// </summary>
        public void SetNewAnimatorFF(bool useNewAnimator)
        {
            this.useNewAnimator = useNewAnimator;
        }

        /// <summary>
        /// Replaces the part under one wheel key. A null source only removes the old wheel. When
        /// useSource is false the part is instantiated under the bone. When it is true, source
        /// itself is reparented there and keeps its asset path for release.
        /// </summary>
        private void SetupWheelInternal(GameObject source, string category, Color color, 
            Vector3 position, Quaternion rotation, Transform bone, bool useSource)
        {
            
            // The old wheel is destroyed through Parent, the whole wheel object, because wheel
            // renderers stay inside their part rather than being moved to bones.
            if (usedParts.TryRemove(category, out var oldPart))
            {
                Destroy(oldPart.Parent);
                if(!String.IsNullOrEmpty(oldPart.AssetPath))
                    PartReleaseAction?.Invoke(oldPart.AssetPath);
            }
            
            
            if (source == null)
            {
                return;
            }

            var partData = new UsedPartData();
            
            GameObject part;
            if (useSource)
            {
                part = source;
                part.transform.SetParent(bone);
                part.transform.position = position;
                part.transform.rotation = rotation;
            }
            else
            {
                part = Instantiate(source, position, rotation, bone);
            }
            
            var partDataComponent = part.GetComponent<CharacterPartData>();
            var renderers = new List<MeshRenderer>();
            // Level n of the part, for n of 1 or more, is merged into LODGroup level n-1, and
            // level 0 is destroyed. For example, a part with three levels adds level 1 to group
            // LOD 0 and level 2 to group LOD 1. The group must have at least LodLevels.Length-1
            // levels.
            if (mainSkeleton.LodGroup)
            {
                var lods = mainSkeleton.LodGroup.GetLODs();
                for (int lod = 1; lod < partDataComponent.LodLevels.Length; lod++)
                {
                    var rendLevel = lods[lod - 1].renderers.ToList();
                    rendLevel.AddRange(partDataComponent.LodLevels[lod].LodRenderers);
                    lods[lod - 1].renderers = rendLevel.ToArray();
                }
                var partLod = partDataComponent.LodLevels[0];
                foreach (Renderer r in partLod.LodRenderers)
                {
                    Destroy(r.gameObject);
                }
                mainSkeleton.LodGroup.SetLODs(lods);
                for (int lod = 1; lod < partDataComponent.LodLevels.Length; lod++)
                {
                    partLod = partDataComponent.LodLevels[lod];
                    for (int i = 0; i < partLod.MeshRenderers.Count; i++)
                    {
                        renderers.Add(partLod.MeshRenderers[i]);
                    }
                }
            }
            else
            {
                // Without an LODGroup the opposite happens: level 0 is kept and every higher level
                // is destroyed.
                var partLod = partDataComponent.LodLevels[0];
                for (int i = 0; i < partLod.MeshRenderers.Count; i++)
                {
                    renderers.Add(partLod.MeshRenderers[i]);
                }
                for (int lod = 1; lod < partDataComponent.LodLevels.Length; lod++){
                    foreach (Renderer r in partDataComponent.LodLevels[lod].LodRenderers)
                    {
                        Destroy(r.gameObject);
                    }
                }
                
            }
            
            if(disableRenderersOnInit)
                renderers.ForEach(x=> x.enabled = false);
            // Forces unit local scale under the bone, whatever scale source or its copy carried.
            part.transform.localScale = Vector3.one;
            partData.Parent = part;
            partData.AllRenderers = renderers.ToArray();
            partData.PartColor = color;
            partData.AssetPath = useSource ? GetAssetPath(source) : null;
            // The key was removed above, so this add normally succeeds.
            usedParts.TryAdd(category, partData);

            SetPartColor(partData, color);
            // Every child takes the avatar's layer, so the wheel renders and culls together with
            // the rest of the avatar.
            part.layer = gameObject.layer;
            part.GetComponentsInChildren<Transform>().ForEach(x=> x.gameObject.layer = gameObject.layer);
            
            PartAddedAction?.Invoke(partData);
        }

        /// <summary>
        /// Wraps the attach step so that on any failure the loaded model is destroyed and its asset
        /// id released. The error is then rethrown as an ArgumentException, which Update's
        /// per-category catch absorbs.
        /// </summary>
        private void SetupPartModel(GameObject loadedModel, string category, Color color)
        {
            try
            {
                // Unity's overloaded equality makes a destroyed component compare equal to null.
                // The sentinel message lets the catch below drop this case without logging.
                if (this == null)
                    throw new ArgumentException("Setup destroyed before the part could be set");
                
                SetupPartModelInternal(loadedModel, category, color);
                
                // Rebinds when the first animated category arrives, or when nothing else is
                // queued. Update removes the current category from its queue before this call, so
                // the queue check means this was the last pending part.
                if (DoInitialAnimatorReset(category) || (!existingSetups.Any() && !scheduledSetups.Any()))
                    ResetAnimator();
            }
            catch (Exception e)
            {
                var assetData = loadedModel.GetComponent<ARAvatarPartMetaData>();
                var assetId = assetData == null ? String.Empty : assetData.AssetId;
                Destroy(loadedModel);
                
                if(PartReleaseAction != null && !String.IsNullOrEmpty(assetId))
                    PartReleaseAction(assetId);
                
                if(e.Message == "Setup destroyed before the part could be set")
                    return;
                Log.Warn(e, "Failed to setup part model! Part: {modelAssetId}, category {category}", assetId, category);
                throw new ArgumentException(e.Message, e);
            }
        }
        
        /// <summary>
        /// A zero-delay Invoke defers the rebind to Unity's invoke scheduling instead of running it
        /// inside the calling setup.
        /// </summary>
        public void ResetAnimator()
        {
            Invoke(nameof(ResetAnimatorInternal), 0);
        }

        private void ResetAnimatorInternal()
        {
            AnimatorRefresher.RebindSafe(GetComponent<Animator>());
        }

        /// <summary>
        /// Returns true exactly once per instance. For example, a "frame" part first returns false
        /// and keeps the flag, then "body" returns true, and a later "head" returns false.
        /// </summary>
        private bool DoInitialAnimatorReset(string category)
        {
            if (firstTimeAnimatorResetNeeded && AnimatedCategories.Contains(category))
            {
                firstTimeAnimatorResetNeeded = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queues a ready object. If one is already queued for the category, that older object is
        /// destroyed and released right away.
        /// </summary>
        public void SetupExistingPart(GameObject part, string category, Color color)
        {
            existingSetups.AddOrUpdate(category, (part, color), 
                (x, old)=>
                {
                    ReleasePart(old.Item1);
                    return (part, color);
                });
        }
        /// <summary>
        /// Queues a pending load. If a load is already queued for the category, its result is
        /// released once that load finishes.
        /// </summary>
        public void ScheduleSetupPart(Task<GameObject> loadingTask, string category, Color color)
        {
            scheduledSetups.AddOrUpdate(category, (loadingTask,color), 
                (x, old) =>
                {
                    ReleasePartAfterLoad(old.Item1);
                    return (loadingTask,color);
                });
        }

        /// <summary>
        /// Async void, so callers do not wait. The release happens in the continuation after the
        /// load completes, and a null result is ignored.
        /// </summary>
        private async void ReleasePartAfterLoad(Task<GameObject> loadingTask)
        {
            var part = await loadingTask;
            if (part == null)
            {
                return;
            }
            ReleasePart(part);
        }

        private void ReleasePart(GameObject part)
        {
            // Only objects carrying ARAvatarPartMetaData are destroyed and released. An object
            // without it is left as it is.
            if (part == null || !part.TryGetComponent(out ARAvatarPartMetaData metaData))
                return;
            var assetId = metaData == null ? String.Empty : metaData.AssetId;
            Destroy(part);
            
            if(!String.IsNullOrEmpty(assetId))
                PartReleaseAction?.Invoke(assetId);
        }

        /// <summary>
        /// Converts the category to a part type, applies that type's color rules, removes the old
        /// part and then attaches the new model's renderers to the skeleton. A null loadedModel
        /// only removes the old part. Wheels are sent to SetupWheels and are never recorded under
        /// the bare category.
        /// </summary>
        void SetupPartModelInternal(GameObject loadedModel, string category, Color color)
        {

            var usedData = new UsedPartData();
            Transform[] skeletonBones;
            var partType = AvatarConstants.StringToPartType(category);
            switch (partType)
            {
                case PartType.BIKE_WHEELS:
                    SetupWheels(loadedModel, category, color);
                    return;
                case PartType.COLOR:
                    // A color part takes the body's current color when a body exists, and is
                    // marked so later body recolors reach it.
                    if (usedParts.TryGetValue("body", out var bodyPart)) 
                        color = bodyPart.PartColor;
                    usedData.BodyColorable = true;
                    break;
                case PartType.COLOR_MODEL:
                    // Because UsedPartData is a class, copy is the same instance as data. Setting
                    // PartColor therefore changes the stored entry directly before the renderers
                    // are tinted. The model for this category is then attached with the given
                    // color and is not marked body-colorable.
                    foreach (var data in usedParts.Values)
                    {
                        if (data.BodyColorable)
                        {
                            var copy = data;
                            copy.PartColor = color;
                            usedParts.TryUpdate(category, copy, data);
                            SetPartColor(data, color);
                        }
                    }
                    break;
                default:
                    // For example, a model named "gloves_bodycolor" set up after a red body is
                    // tinted red and follows later body recolors.
                    if (loadedModel != null && loadedModel.name.Contains("bodycolor") && usedParts.TryGetValue("body", out var data2))
                    {
                        color = data2.PartColor;
                        usedData.BodyColorable = true;
                    }
                    break;
            }

            // Non-wheel renderers are moved onto bones or the avatar root rather than staying
            // under one parent, so each renderer's GameObject is destroyed one by one.
            if (usedParts.TryRemove(category, out var oldPart))
            {
                foreach (Renderer r in oldPart.AllRenderers)
                {
                    Destroy(r.gameObject);
                }

                if(!String.IsNullOrEmpty(oldPart.AssetPath))
                    PartReleaseAction?.Invoke(oldPart.AssetPath);
            }
            if(loadedModel == null)
                 return;
            loadedModel.transform.localScale = Vector3.one;
            var partData = loadedModel.GetComponent<CharacterPartData>();
            // The old part has already been removed at this point, so a model without
            // CharacterPartData leaves the category empty.
            if (partData == null)
            {
                ReleasePart(loadedModel);
                return;
            }
            var renderers = new List<Renderer>();
            // The bone array is chosen from the component's own Type, not from the category
            // string.
            if (partData.Type == PartType.BIKE_FRAME
                || partData.Type == PartType.BIKE_WHEELS)
            {
                skeletonBones = mainSkeleton.BonesBike;
            }
            else
            {
                skeletonBones = mainSkeleton.BonesCharacter;
            }
            
            
                // Uses the same level mapping as the wheel path: part level n goes into group
                // level n-1 and level 0 is destroyed.
                if (mainSkeleton.LodGroup)
                {
                    var lods = mainSkeleton.LodGroup.GetLODs();
                    for (int lod = 1; lod < partData.LodLevels.Length; lod++)
                    {
                        var rendLevel = lods[lod - 1].renderers.ToList();
                        rendLevel.AddRange(partData.LodLevels[lod].LodRenderers);
                        lods[lod - 1].renderers = rendLevel.ToArray();
                    }
                    var partLod = partData.LodLevels[0];
                    foreach (Renderer r in partLod.LodRenderers)
                    {
                        Destroy(r.gameObject);
                    }
                    mainSkeleton.LodGroup.SetLODs(lods);
                    for (int lod = 1; lod < partData.LodLevels.Length; lod++)
                    {
                        partLod = partData.LodLevels[lod];
                        foreach (CharacterPartData.SkinnedMeshIndexedRenderer partSkinned in partLod.SkinnedMeshRenderers)
                        {
                            partSkinned.SkinnedMeshRenderer.transform.parent = transform;
                            // Indexes map each bone slot to the skeleton array. For example,
                            // Indexes {4,7} with RootIndex -1 gives bones {skeletonBones[4],
                            // skeletonBones[7]} and root skeletonBones[4].
                            var bones = partSkinned.Indexes.Select(x => skeletonBones[x]).ToArray();
                            var root = partSkinned.RootIndex >= 0 ? skeletonBones[partSkinned.RootIndex] : bones[0];
                            partSkinned.SkinnedMeshRenderer.rootBone = root;
                            partSkinned.SkinnedMeshRenderer.bones = bones;
                            renderers.Add(partSkinned.SkinnedMeshRenderer);
                        }
                        for (int i = 0; i < partLod.MeshRenderersIndexes.Count; i++)
                        {
                            // Passing false keeps the renderer's local offset, so that offset is
                            // now measured from the target bone.
                            partLod.MeshRenderers[i].transform.SetParent(skeletonBones[partLod.MeshRenderersIndexes[i]], false);
                            renderers.Add(partLod.MeshRenderers[i]);
                        }
                    }
                }
                else
                {
                    var partLod = partData.LodLevels[0];
                    foreach (CharacterPartData.SkinnedMeshIndexedRenderer partSkinned in partLod.SkinnedMeshRenderers)
                    {
                        try{
                            partSkinned.SkinnedMeshRenderer.transform.parent = transform;
                            // The new array keeps the renderer's existing bone count and fills the
                            // first Indexes.Length slots. Any later slots stay null, and more
                            // indexes than bones throws.
                            var bones = new Transform[partSkinned.SkinnedMeshRenderer.bones.Length];
                            for (int i = 0; i < partSkinned.Indexes.Length; i++)
                            {
                                bones[i] = skeletonBones[partSkinned.Indexes[i]];
                            }
                            partSkinned.SkinnedMeshRenderer.bones = bones;
                            var root = partSkinned.RootIndex >= 0 ? skeletonBones[partSkinned.RootIndex] : bones[0];
                            partSkinned.SkinnedMeshRenderer.rootBone = root;
                            renderers.Add(partSkinned.SkinnedMeshRenderer);
                        }
                        catch (Exception e)
                        {
                            // A failing renderer is logged and left out of the list. Any
                            // reparenting done before the failure stays in place.
                            Log.Warn(e);
                        }
                    }
                    for (int i = 0; i < partLod.MeshRenderersIndexes.Count; i++)
                    {
                        partLod.MeshRenderers[i].transform.SetParent(skeletonBones[partLod.MeshRenderersIndexes[i]], false);
                        renderers.Add(partLod.MeshRenderers[i]);
                    }
                    
                }
            
            
            
            if(disableRenderersOnInit)
                renderers.ForEach(x=> x.enabled = false);
            
            
            usedData.AllRenderers = renderers.ToArray();
            // Asset path, gender and frame type are read before the model is destroyed below.
            usedData.AssetPath = GetAssetPath(loadedModel);
            usedData.PartColor = color;
            usedParts.TryAdd(category, usedData);

            usedData.AllRenderers.ForEach(x=> x.gameObject.layer = gameObject.layer);
            if (category == "frame")
                animationSetup = (GetGender(loadedModel), GetFrameType(loadedModel), true);
            // The renderers in use have already been moved out of the model, so destroying it
            // removes only what is left, such as the container and unused LOD levels.
            Destroy(loadedModel);
            UpdateRenderersAndMaterials();
            SetPartColor(usedData, color);
            
            
            // Bounds are not recalculated here. The flag defers that to the next Update.
            if (mainSkeleton.LodGroup)
            {
                needsRecalculateLodGroups = true;
            }
            PartAddedAction?.Invoke(usedData);
        }
        
        /// <summary>
        /// Resolves a controller name from frame type and gender. Road and gravel share
        /// controllers. For example, "timetrial" and "female" outside the garage, with
        /// useNewAnimator off, gives "Female Animator TT".
        /// </summary>
        private RuntimeAnimatorController LoadAnimationController(string frameType, string gender, bool garagePreview)
        {
            string toLoad = null;
            if (garagePreview)
            {
                toLoad = frameType switch
                {
                    "road" => gender switch
                    {
                        "male" => "Male garage animator",
                        "female" => "Female garage animator",
                        _ => null
                    },
                    "gravel" => gender switch
                    {
                        "male" => "Male garage animator",
                        "female" => "Female garage animator",
                        _ => null
                    },
                    "timetrial" => gender switch
                    {
                        "male" => "Male garage animator TT",
                        "female" => "Female garage animator TT",
                        _ => null
                    },
                    _ => null
                };
            }
            else if(useNewAnimator)
                toLoad = "Male New";
            else
            {
                toLoad = frameType switch
                {
                    "road" => gender switch
                    {
                        "male" => "Male Animator",
                        "female" => "Female Animator",
                        _ => null
                    },
                    "gravel" => gender switch
                    {
                        "male" => "Male Animator",
                        "female" => "Female Animator",
                        _ => null
                    },
                    "timetrial" => gender switch
                    {
                        "male" => "Male Animator TT",
                        "female" => "Female Animator TT",
                        _ => null
                    },
                    _ => null
                };  
            }
            
            // When nothing matches, toLoad is null and the path ends at the folder. Update logs an
            // error if this returns null.
            return (RuntimeAnimatorController)Resources.Load("Models/Biker/Anim/" + toLoad);
        }


        void Update()
        {
            if (needsRecalculateLodGroups)
            {
                if (mainSkeleton != null && mainSkeleton.LodGroup != null)
                {
                    mainSkeleton.LodGroup.RecalculateBounds();
                }
                needsRecalculateLodGroups = false;
            }
            // Only keys in AllCategoriesStrings are polled, so a part queued under any other key
            // is never applied.
            foreach (string category in AvatarConstants.AllCategoriesStrings)
            {
                try
                {
                    // The entry is taken out first and put back only if its load is still running.
                    if (scheduledSetups.TryRemove(category, out var task))
                    {
                        if (!task.Item1.IsCompleted)
                        {
                            // If a newer task was queued for this category in the meantime, the
                            // re-add fails and the older task's result is released.
                            if (!scheduledSetups.TryAdd(category, task))
                            {
                                ReleasePartAfterLoad(task.Item1);
                            }
                            // A ready object queued for the same category is shown now and is
                            // replaced when the load finishes.
                            if(existingSetups.TryRemove(category, out var existingMesh) && existingMesh.Item1 != null)
                                SetupPartModel(existingMesh.Item1, category, existingMesh.Item2);
                        }
                        else
                        {
                            // A faulted task throws AggregateException from Result. The catch
                            // below does not take that type, so the exception leaves Update for
                            // this frame.
                            var partGo = task.Item1.Result;
                            if (partGo != null)
                            {
                                SetupPartModel(partGo, category, task.Item2);
                            }
                            // A completed load supersedes any ready object queued for the same
                            // category, so that object is destroyed and released.
                            if (existingSetups.TryRemove(category, out var oldPart))
                            {
                                ReleasePart(oldPart.Item1);
                            }
                        }
                    }
                    else
                    {
                        if(existingSetups.TryRemove(category, out var existingMesh) && existingMesh.Item1 != null)
                            SetupPartModel(existingMesh.Item1, category, existingMesh.Item2);
                    }
                }
                catch (ArgumentException)
                {
                    
                }
            }

            // Runs after the part loop, so a frame applied in this pass gets its controller in the
            // same Update.
            if (animationSetup.Item3)
            {
                // The flag is cleared before loading, so a controller that fails to load is logged
                // once, not every frame.
                animationSetup = (animationSetup.Item1, animationSetup.Item2, false);
                var animator = GetComponent<Animator>();
                var newController = LoadAnimationController(animationSetup.Item2, animationSetup.Item1, GarageAvatar);
                
                if (newController != null)
                {
                    // A garage avatar whose new controller has a different clip count gets the
                    // controller assigned directly. Every other case goes through
                    // AnimatorRefresher.
                    if (GarageAvatar && animator.runtimeAnimatorController.animationClips.Length != newController.animationClips.Length)
                    {
                        animator.runtimeAnimatorController = newController;
                    }
                    else
                    {
                        AnimatorRefresher.ReplaceController(animator, newController);
                    }
                }
                else
                {
                    Log.Error("Failed to load {Gender} animation controller while switching frame type to {FrameType}!", animationSetup.Item1, animationSetup.Item2);
                }
            }
        }

        /// <summary>
        /// Returns the skeleton's wheel bones, not the wheel parts attached under them.
        /// </summary>
        public void GetWheels(ref Transform frontWheel, ref Transform rearWheel)
        {
            frontWheel = mainSkeleton.FrontWheelBone;
            rearWheel = mainSkeleton.RearWheelBone;
        }
        
        /// <summary>
        /// For a pending load, the stored color is swapped and is used when the part is applied.
        /// The swap is lost if the entry was replaced after it was read. Ready objects in
        /// existingSetups are not checked, so they keep the color they were queued with.
        /// </summary>
        public void SetupPartModelColor(string category, Color color)
        {
            if (scheduledSetups.TryGetValue(category, out var scheduled))
            {
                scheduledSetups.TryUpdate(category, (scheduled.Item1, color), scheduled);
            }
            else if (usedParts.TryGetValue(category, out var existing))
            {
                // As in the color-model case, copy is the stored instance itself, so its PartColor
                // changes before the renderers are tinted.
                var copy = existing;
                copy.PartColor = color;
                usedParts.TryUpdate(category, copy, existing);
                SetPartColor(existing, color);
            }
        }
        
        /// <summary>
        /// Only parts marked body-colorable change. The "body" entry itself is included only if it
        /// was marked that way.
        /// </summary>
        public void SetBodyColoredPartsColor(Color color)
        {
            foreach (var data in usedParts.Values)
            {
                if (data.BodyColorable)
                {
                    data.PartColor = color;
                    SetPartColor(data, color);
                }
            }
        }

        /// <summary>
        /// Reads each renderer's property block, sets only the custom color and writes the block
        /// back, so other properties in the block are kept and no material instance is created.
        /// </summary>
        private void SetPartColor(UsedPartData partRenderer, Color color)
        {
            if (partRenderer.AllRenderers == null) 
                return;
            
            // Unity's null check also skips renderers that have already been destroyed.
            foreach (var rend in partRenderer.AllRenderers.Where(x=>x!=null))
            {
                var prop = new MaterialPropertyBlock();
                rend.GetPropertyBlock(prop);
                prop.SetColor(RiderRenderer.ShaderID.colorCustom, color);
                rend.SetPropertyBlock(prop);
            }
        }

        /// <summary>
        /// Returns an empty string when metadata is missing. The IsNullOrEmpty checks elsewhere
        /// treat that the same as null, so nothing is released.
        /// </summary>
        string GetAssetPath(GameObject part)
        {
            var data = part.GetComponent<ARAvatarPartMetaData>();
            return data == null ? String.Empty : data.AssetId;
        }
        string GetFrameType(GameObject part)
        {
            var data = part.GetComponent<ARAvatarPartMetaData>();
            return data == null ? String.Empty : data.FrameType;
        }
        
        string GetGender(GameObject part)
        {
            var data = part.GetComponent<ARAvatarPartMetaData>();
            return data == null ? String.Empty : data.Gender;
        }

        /// <summary>
        /// Flattens the renderers of every applied part, wheels included, into a new list.
        /// </summary>
        private void UpdateRenderersAndMaterials()
        {
            allRenderers = usedParts.SelectMany(x => x.Value.AllRenderers).ToList();
        }
        
        /// <summary>
        /// Parent is only set for wheels. AllRenderers is what non-wheel replacement destroys and
        /// what SetPartColor tints.
        /// </summary>
        public class UsedPartData
        {
            public Renderer[] AllRenderers;
            public GameObject Parent;
            public string AssetPath;
            public Color PartColor;
            public bool BodyColorable = false;
        }
    }
}
