/*
 * A Unity tool that renders avatar part prefabs from downloaded asset bundles into PNG icons.
 * Start reads the bundle base URL from a local JSON file and loads the bundle manifest. It also
 * wires the single-ID and comma-separated batch modes to the UI. For each ID, DownloadPrefabsAsync
 * fetches the part's bundle and its dependencies, and ProcessPart picks an IconCreatorPart by
 * category. AssignModelToBone or FillWheels places prefab copies on skeletons and colours them.
 * RenderActivePart then captures each view into ListToSave, and SaveScreenshot writes the list to
 * disk shrunk by Upscale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using PeldaRia.Assetbundles;
using PeldaRia.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Color = UnityEngine.Color;
using Object = UnityEngine.Object;
using Toggle = UnityEngine.UI.Toggle;


namespace Sydenor.UI.Utils
{

    public class IconCreatorManager : MonoBehaviour
    {
        /// <summary>
        /// Staging setups indexed by fixed positions in ProcessPart, for example 3, 9, 14 and 10
        /// for bikes and 5 for wheels. The inspector order must match those indices.
        /// </summary>
        [SerializeField]
        private IconCreatorPart[] partsAray;

        [SerializeField]
        private Button exitButton;

        [SerializeField]
        private Button singleObjectsButton;

        [SerializeField]
        private Button multiObjectsButton;

        /// <summary>
        /// Each button's own image colour becomes the preview background colour when it is clicked;
        /// it is not written into the rendered textures.
        /// </summary>
        [SerializeField]
        private Button[] colorPickerButtons;

        [SerializeField]
        private Transform singleObjectsParent;

        [SerializeField]
        private Transform multiObjectsParent;

        [SerializeField]
        private TMP_InputField singleObjectsInput;

        [SerializeField]
        private TMP_InputField singleObjectsOverrideInput;

        [SerializeField]
        private TMP_InputField multiObjectsInput;

        [SerializeField]
        private TMP_InputField multiObjectsOverrideInput;

        [SerializeField]
        private Toggle singleObjectsOverrideToggle;

        [SerializeField]
        private Toggle multiObjectsOverrideToggle;

        [SerializeField]
        private Button processSingleButton;

        [SerializeField]
        private Button processMultibutton;

        [SerializeField]
        private RawImage preview;

        [SerializeField]
        private RawImage previewBackground;

        /// <summary>
        /// Part whose cameras are rendered next. It is null when the category has no setup, for
        /// example accessories, which leaves the single-save button disabled.
        /// </summary>
        private IconCreatorPart activePart;

        /// <summary>
        /// Filled by LoadManifestAsync; DownloadDependencies asks it for the dependency bundles of
        /// an asset ID.
        /// </summary>
        private AssetBundleManifest manifest;
        /// <summary>
        /// Factor by which DownscaleTexture shrinks each side: one output pixel averages a 4 x 4
        /// block, so a 4096 render becomes 1024 pixels wide.
        /// </summary>
        private const int Upscale = 4;
        private const int RenderSize = 4096;

        /// <summary>
        /// Every bundle loaded for the current part, dependencies first and the main bundle last.
        /// It is unloaded and cleared before the next ID is fetched.
        /// </summary>
        private List<AssetBundle> allBundles = new List<AssetBundle>();
        /// <summary>
        /// Base URL cut out of the parts JSON; download paths are this, the platform folder and the
        /// asset ID.
        /// </summary>
        private string AssetBundleUrl;
        /// <summary>
        /// ID of the part being processed. DownloadPrefabsAsync reads it as the bundle and prefab
        /// name, and AssignModelToBone searches the JSON for it.
        /// </summary>
        private string lastDisplayID;

        private string platformDirectoryName;
        private GameObject currentPrefab;
        /// <summary>
        /// Null until the first ProcessPart; the loop that destroys its entries uses ?. so the
        /// first call skips it.
        /// </summary>
        private List<MeshRenderer> allActiveObjects;
        private List<SkinnedMeshRenderer> allActiveSkinnedObjects = new List<SkinnedMeshRenderer>();

        /// <summary>
        /// Skeletons are paired with IconCreatorPart.Parents by index in FillParts, so each array
        /// needs at least as many entries as the parents of any part that uses it.
        /// </summary>
        [SerializeField]
        private CharacterMainSkeleton[] femaleSkeleton;

        [SerializeField]
        private CharacterMainSkeleton[] maleSkeleton;

        [SerializeField]
        private CharacterMainSkeleton[] femaleSkeletonBike;

        [SerializeField]
        private CharacterMainSkeleton[] maleSkeletonBike;

        /// <summary>
        /// Main colour target. The black and white targets receive the same view against fixed
        /// backgrounds for alpha recovery in RefreshTransparency; all three are RenderSize square.
        /// </summary>
        private RenderTexture texture;
        private RenderTexture textureTransparencyBlack;
        private RenderTexture textureTransparencyWhite;
        /// <summary>
        /// Captured views of the current part, in render order. Their index becomes the file name
        /// suffix, so a bike yields _0 to _3.
        /// </summary>
        private List<Texture2D> ListToSave = new List<Texture2D>();
        private PartType partType;
        private CharacterMainSkeleton[] mainSkeletons;
        private string overrideColor;
        private bool overrideColorIsOn;
        /// <summary>
        /// Raw text of the parts JSON, kept for the per-ID colour lookup in AssignModelToBone.
        /// </summary>
        private string json;
        /// <summary>
        /// Fallback colour string, used when no override is active and the ID is not found in the
        /// JSON.
        /// </summary>
        private string colorHash = "6f10e7";
        /// <summary>
        /// Cached shader property ID that SetPartColor writes into each renderer's property block.
        /// </summary>
        int colorParameter = Shader.PropertyToID("_ColorCustom");


        [SerializeField]
        private TMP_Text ErrorLineSingle;
        [SerializeField]
        private TMP_Text ErrorLineMulti;
        [SerializeField]
        private TMP_Text ProgressLine;
        /// <summary>
        /// Points at the error label of whichever mode is visible, so shared download and render
        /// code reports to the right panel.
        /// </summary>
        private TMP_Text ErrorLine;
        /// <summary>
        /// When set, RenderActivePart keeps the camera's existing background colour and stores an
        /// already shrunk capture.
        /// </summary>
        private bool RenderExtraDownscaled;

        private void Start()
        {
            var platform = AssetPlatformHelper.GetAssetPlatform();
            // Render targets are created before any UI handler can trigger a render, because
            // RenderActivePart and RefreshTransparency read them unconditionally.
            texture = new RenderTexture(RenderSize, RenderSize, 24);
            textureTransparencyBlack = new RenderTexture(RenderSize, RenderSize, 24);
            textureTransparencyWhite = new RenderTexture(RenderSize, RenderSize, 24);
            platformDirectoryName = AssetPlatformHelper.GetString(platform);
            GetAllAvailableParts();
            // Drops any bundles still loaded, so the first download of an ID does not clash with a
            // bundle of the same name already in memory.
            AssetBundle.UnloadAllAssetBundles(true);
            exitButton.onClick.AddListener((() =>
            {
                Application.Quit();
            }));
            // Switching mode copies that panel's toggle and text into the shared override fields,
            // so the colour rule follows the visible panel.
            singleObjectsButton.onClick.AddListener((() =>
            {
                singleObjectsParent.gameObject.SetActive(true);
                multiObjectsParent.gameObject.SetActive(false);
                singleObjectsButton.interactable = false;
                multiObjectsButton.interactable = true;
                overrideColorIsOn = singleObjectsOverrideToggle.isOn;
                overrideColor = singleObjectsOverrideInput.text;
                ErrorLine = ErrorLineSingle;
            }));
            multiObjectsButton.onClick.AddListener((() =>
            {
                singleObjectsParent.gameObject.SetActive(false);
                multiObjectsParent.gameObject.SetActive(true);
                singleObjectsButton.interactable = true;
                multiObjectsButton.interactable = false;
                overrideColorIsOn = multiObjectsOverrideToggle.isOn;
                overrideColor = multiObjectsOverrideInput.text;
                ErrorLine = ErrorLineMulti;
            }));
            singleObjectsOverrideToggle.onValueChanged.AddListener((a)=>
            {
                singleObjectsOverrideInput.gameObject.SetActive(singleObjectsOverrideToggle.isOn);
                overrideColorIsOn = singleObjectsOverrideToggle.isOn;
            });
            multiObjectsOverrideToggle.onValueChanged.AddListener((a)=>
            {
                multiObjectsOverrideInput.gameObject.SetActive(multiObjectsOverrideToggle.isOn);
                overrideColorIsOn = multiObjectsOverrideToggle.isOn;
            });
            // Clearing lastDisplayID makes PrepareSinglePart reload the same ID, so a new override
            // colour is applied to fresh copies of the model.
            singleObjectsOverrideInput.onEndEdit.AddListener((a) =>
            {
                lastDisplayID = "";
                overrideColor = singleObjectsOverrideInput.text;
                PrepareSinglePart();
            });
            processMultibutton.onClick.AddListener((() =>
            {
                _ = DownloadAndSaveMultipleIcons();
            }));
            multiObjectsOverrideInput.onEndEdit.AddListener((a) =>
            {
                overrideColor = multiObjectsOverrideInput.text;
            });
            singleObjectsInput.onEndEdit.AddListener((a) =>
            {
                PrepareSinglePart();
            });
            for (int i = 0; i < colorPickerButtons.Length; i++)
            {
                // Copies the loop index so each listener captures its own value rather than the
                // final value of i.
                var index = i;
                colorPickerButtons[index].onClick.AddListener((() =>
                {
                    previewBackground.color = colorPickerButtons[index].image.color;
                }));
            }
            // Saves whatever ListToSave holds from the last ProcessPart, then drops UI focus so a
            // keyboard press does not click the button again.
            processSingleButton.onClick.AddListener((() =>
            {
                SaveScreenshot();
                EventSystem.current.SetSelectedGameObject(null);
            }));
            // LoadManifestAsync contains no await, so the manifest is loaded before this call
            // returns and before any download can start.
            _ = InitAsync();
            // Stays disabled until ProcessPart finds a part setup to render.
            processSingleButton.interactable = false;
            ErrorLine = ErrorLineSingle;
        }

        /// <summary>
        /// Reloads only when the field differs from the last processed ID. It unloads every bundle
        /// and frees earlier captures before starting the download.
        /// </summary>
        private void PrepareSinglePart()
        {
            if (singleObjectsInput.text != null && singleObjectsInput.text != lastDisplayID)
            {
                for (int i = 0; i < allBundles.Count; i++)
                {
                    allBundles[i].Unload(true);
                }

                ErrorLine.gameObject.SetActive(false);
                allBundles.Clear();
                ClearListToSave();
                // The trimmed ID is stored, so spaces around the input do not reach the URL or the
                // prefab lookup.
                lastDisplayID = singleObjectsInput.text.Trim();
                _ = DownloadPrefabsAsync();
            }
            else if (singleObjectsInput.text == null)
            {
                ErrorLine.gameObject.SetActive(true);
                ErrorLine.text = "Input is empty";
            }
        }

        /// <summary>
        /// Texture2D objects hold native memory that is not released with the list, so each one is
        /// destroyed before the list is emptied.
        /// </summary>
        private void ClearListToSave()
        {
            for (int i = 0; i < ListToSave.Count; i++)
            {
                Destroy(ListToSave[i]);
            }
            ListToSave.Clear();
        }

        public async Task InitAsync(CancellationToken ct = default)
        {
            await LoadManifestAsync(ct);
        }

        /// <summary>
        /// A fresh block is filled from the renderer first, so properties already set on it are
        /// kept and only the colour property changes. The shared material stays untouched. A null
        /// list is ignored and null entries are skipped.
        /// </summary>
        private void SetPartColor(List<MeshRenderer> allRenderers, Color color)
        {
            if (allRenderers == null)
                return;

            foreach (var meshRenderer in allRenderers.Where(x => x != null))
            {
                var block = new MaterialPropertyBlock();
                meshRenderer.GetPropertyBlock(block);
                block.SetColor(colorParameter, color);
                meshRenderer.SetPropertyBlock(block);
            }
        }

        /// <summary>
        /// Same as the MeshRenderer overload, for skinned renderers.
        /// </summary>
        private void SetPartColor(List<SkinnedMeshRenderer> allRenderers, Color color)
        {
            if (allRenderers == null)
                return;

            foreach (var meshRenderer in allRenderers.Where(x => x != null))
            {
                var block = new MaterialPropertyBlock();
                meshRenderer.GetPropertyBlock(block);
                block.SetColor(colorParameter, color);
                meshRenderer.SetPropertyBlock(block);
            }
        }

        private void GetAllAvailableParts()
        {
            // The file is read synchronously during Start; a missing file throws there, before the
            // button listeners below are registered.
            var filePath = AppConfig.Storage.LargeDataDir + "/garage/avatar_parts/all_parts_id.json";
            json = File.ReadAllText(filePath);
            // The URL is cut by character offsets: it starts three characters after the first
            // colon and ends two characters before the first comma in the file.
            var startIndex = json.IndexOf(":")+3;
            AssetBundleUrl = json.Substring(startIndex, json.IndexOf(",")-2 - startIndex);
            // Rewrites a folder name inside the URL so downloads go to a differently named export
            // folder.
            AssetBundleUrl = AssetBundleUrl.Replace("ExportedAssetbundles", "ExportedAssetbundles2021asmdef");
        }

        /// <summary>
        /// Recovers alpha for pixels the main render left fully transparent by comparing the black
        /// and white background renders. The result is written back into texture.
        /// </summary>
        private void RefreshTransparency()
        {

            // ReadPixels copies from the active render target, so each read sets
            // RenderTexture.active first.
            RenderTexture.active = textureTransparencyBlack;
            Texture2D readTextureBlack = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
            readTextureBlack.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
            readTextureBlack.Apply();
            Color[] blackColors = readTextureBlack.GetPixels();
            Destroy(readTextureBlack);

            RenderTexture.active = textureTransparencyWhite;
            readTextureBlack = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
            readTextureBlack.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
            readTextureBlack.Apply();
            Color[] whiteColors = readTextureBlack.GetPixels();
            Destroy(readTextureBlack);

            RenderTexture.active = texture;
            readTextureBlack = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
            readTextureBlack.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
            readTextureBlack.Apply();
            Color[] objColors = readTextureBlack.GetPixels();

            // Example: an opaque red pixel is (1,0,0) on both backgrounds, so 1 - 0 + 1 = 2 clamps
            // to 1. Empty space is black on black and white on white, so 1 - 1 + 0 = 0. Only
            // pixels with zero alpha in the main render are changed.
            for (int i = 0; i < blackColors.Length; i++)
            {
                if (objColors[i].a == 0)
                {
                    float alphaInverse = 1 - Mathf.Min(whiteColors[i].r, whiteColors[i].g, whiteColors[i].b);
                    float alphaValue = (Mathf.Max(blackColors[i].r, blackColors[i].g, blackColors[i].b));
                    objColors[i].a = Mathf.Clamp01(alphaInverse + alphaValue);
                }
            }


            readTextureBlack.SetPixels(objColors);
            readTextureBlack.Apply();
            // Blit copies the corrected pixels back into the main render target, which
            // RenderActivePart reads next.
            Graphics.Blit(readTextureBlack, texture);
            Destroy(readTextureBlack);
        }

        /// <summary>
        /// Processes each listed ID in turn: unload, download, render and save. A failed download
        /// leaves ListToSave empty, so SaveScreenshot writes nothing for that ID.
        /// </summary>
        private async Task DownloadAndSaveMultipleIcons(CancellationToken ct = default)
        {
            if (!string.IsNullOrEmpty(multiObjectsInput.text))
            {
                ErrorLine.gameObject.SetActive(false);
                // Example: "a, b,,c " gives ["a", "b", "c"]; empty pieces from doubled commas are
                // dropped.
                string[] result = multiObjectsInput.text
                           .Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                           .Select(s => s.Trim())
                           .Where(s => !string.IsNullOrEmpty(s))
                           .ToArray();
                ProgressLine.gameObject.SetActive(true);
                int count = 0;
                foreach (var id in result)
                {
                    // The counter is shown before it is incremented, so the first ID reads
                    // "Progress 0 / N".
                    ProgressLine.text = string.Format("Progress {0} / {1}", count++, result.Length);
                    for (int i = 0; i < allBundles.Count; i++)
                    {
                        allBundles[i].Unload(true);
                    }

                    allBundles.Clear();
                    ClearListToSave();
                    lastDisplayID = id;
                    await DownloadPrefabsAsync();
                    SaveScreenshot();
                    // Yields once so the UI and progress text can update between IDs.
                    await Task.Yield();
                }
                ProgressLine.text = string.Format("All icons ({0}) exported", result.Length);
            }
            else
            {
                ErrorLine.gameObject.SetActive(true);
                ErrorLine.text = "Input is empty";
            }
            EventSystem.current.SetSelectedGameObject(null);
        }

        // --- Manifest ---
        private async Task LoadManifestAsync(CancellationToken ct = default)
        {
            // Loads the platform manifest bundle from local storage; a missing file or missing
            // manifest asset throws.
            var bundle = AssetBundle.LoadFromFile(AppConfig.Storage.LargeDataDir + "/garage/avatar/" + platformDirectoryName);
            if (bundle == null) throw new Exception("Loading manifest asset bundle failed.");

            manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            if (manifest == null)
            {
                bundle.Unload(true);
                throw new Exception("Loading manifest asset bundle failed.");
            }
            // Passing false frees the bundle but keeps the loaded manifest object usable.
            bundle.Unload(false);
        }

        /// <summary>
        /// Downloads the main bundle for lastDisplayID with a three-second limit, then fetches its
        /// dependencies, loads their assets and builds the part. It returns false on any early
        /// failure; otherwise it returns the dependency result, even when the part was still built.
        /// </summary>
        public async Task<bool> DownloadPrefabsAsync(CancellationToken ct = default)
        {
            var assetId = lastDisplayID;
            // The ID is copied first, so the URL and prefab name stay the same for the whole
            // download.
            var relativePath = $"{AssetBundleUrl}/{platformDirectoryName}/{assetId}";

            using (var www = UnityWebRequestAssetBundle.GetAssetBundle(relativePath))
            {
                // The timeout is linked with the caller's token, so either one stops the wait.
                TimeSpan timeout = TimeSpan.FromSeconds(3);
                using (var timeoutCts = new CancellationTokenSource(timeout))
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(ct, timeoutCts.Token))
                {
                    var operation = www.SendWebRequest();

                    // Polls once per yield rather than awaiting the request, so cancellation is
                    // checked between frames.
                    while (!operation.isDone)
                    {
                        await Task.Yield();

                        if (linkedCts.Token.IsCancellationRequested)
                        {
                            www.Abort();
                            ErrorLine.text = "Download timed out or cancelled.";
                            ErrorLine.gameObject.SetActive(true);
                            preview.gameObject.SetActive(false);
                            return false;
                        }
                    }

                    if (www.result != UnityWebRequest.Result.Success)
                    {
                        ErrorLine.text = "Download failed: " + relativePath;
                        ErrorLine.gameObject.SetActive(true);
                        return false;
                    }

                    var mainBundle = DownloadHandlerAssetBundle.GetContent(www);
                    if (mainBundle == null)
                    {
                        ErrorLine.text = "No Asset on link: " + relativePath;
                        ErrorLine.gameObject.SetActive(true);
                        return false;
                    }

                    // Dependencies are fetched before any assets are loaded. Their assets are then
                    // loaded by name prefix in the order textures, shaders, materials and models.
                    var result = await DownloadDependencies(assetId, ct);
                    LoadAssetsType("tex_");
                    LoadAssetsType("sha_");
                    LoadAssetsType("mat_");
                    LoadAssetsType("mod_");

                    // The main bundle is added after the prefix pass, so LoadAssetsType does not
                    // load it in full; only the prefab named like the ID is loaded from it.
                    allBundles.Add(mainBundle);
                    currentPrefab = mainBundle.LoadAsset<GameObject>(assetId);
                    ProcessPart();
                    
                    return result;
                }
            }
        }

        /// <summary>
        /// Loads every asset of each loaded bundle whose name starts with the prefix.
        /// </summary>
        private void LoadAssetsType(string typeString)
        {
            for (int i = 0; i < allBundles.Count; i++)
            {
                if (allBundles[i].name.StartsWith(typeString))
                {
                    allBundles[i].LoadAllAssets();
                }
            }
        }

        /// <summary>
        /// Requests all dependencies at once and adds each result to allBundles as it completes, so
        /// their order in the list is the order of completion. The result is true only when no
        /// request threw.
        /// </summary>
        private async Task<bool> DownloadDependencies(string assetId, CancellationToken ct = default)
        {
            var results = await Task.WhenAll(manifest.GetAllDependencies(assetId)
                .Select(async a =>
                {
                    try
                    {
                        var relativePath = $"{AssetBundleUrl}/{platformDirectoryName}/{a}";
                        var www = UnityWebRequestAssetBundle.GetAssetBundle(relativePath);
                        await www.SendWebRequest();
                        allBundles.Add(DownloadHandlerAssetBundle.GetContent(www));
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }));

            // An empty dependency list gives true.
            return results.All(x => x);
        }

        /// <summary>
        /// Returns the first entry of the array found inside input, so the array order decides
        /// between overlapping names; it returns null when none matches.
        /// </summary>
        string FindMatchingSubstring(string[] substrings, string input)
        {
            foreach (var substring in substrings)
            {
                if (input.Contains(substring))
                {
                    return substring;
                }
            }

            return null;
        }

        /// <summary>
        /// Clears the previous part's renderers, finds the category from the prefab name and fills
        /// the matching staging setup. It then renders. A bike produces three extra captures inside
        /// the switch before the final render.
        /// </summary>
        private void ProcessPart()
        {
            string name = currentPrefab.name;
            var category = FindMatchingSubstring(AvatarConstants.AllCategoriesStrings, name);
            // Only names containing this marker use the female skeletons; every other name uses
            // the male ones.
            bool femaleParts = currentPrefab.name.Contains("_biker-female_");
            mainSkeletons = femaleParts ? femaleSkeleton : maleSkeleton;
            // A missing category is reported, but processing continues with the null value.
            if (category == null)
            {
                ErrorLine.gameObject.SetActive(true);
                ErrorLine.text = "No Category for " + name;
            }

            if (activePart)
            {
                activePart.gameObject.SetActive(false);
                activePart = null;
            }



            // Destroys the renderer objects kept from the previous part, since AssignModelToBone
            // moved them out of their prefab copies.
            for (int i = 0; i < allActiveObjects?.Count; i++)
            {
                Destroy(allActiveObjects[i].gameObject);
            }

            for (int i = 0; i < allActiveSkinnedObjects.Count; i++)
            {
                Destroy(allActiveSkinnedObjects[i].gameObject);
            }
            allActiveSkinnedObjects.Clear();

            allActiveObjects = new List<MeshRenderer>();
            partType = AvatarConstants.StringToPartType(category);
            RenderExtraDownscaled = false;
            switch (partType)
            {
                // Bike order: part 3 on the body skeletons, then parts 9, 14 and 10 on the bike
                // skeletons. Part 14 is captured shrunk, and part 10 is captured by the render
                // after the switch.
                case PartType.Bike:
                    activePart = partsAray[3];
                    FillParts(mainSkeletons, false);
                    RenderActivePart();
                    // From here the bike skeleton arrays are used for the remaining bike views.
                    mainSkeletons = femaleParts ? femaleSkeletonBike : maleSkeletonBike;
                    
                    activePart.gameObject.SetActive(false);
                    activePart = partsAray[9];
                    FillParts(mainSkeletons, false);
                    RenderActivePart();
                    activePart.gameObject.SetActive(false);
                    activePart = partsAray[14];
                    FillParts(mainSkeletons, false);
                    RenderExtraDownscaled = true;
                    RenderActivePart();
                    RenderExtraDownscaled = false;
                    activePart.gameObject.SetActive(false);
                    activePart = partsAray[10];
                    FillParts(mainSkeletons, false);
                    break;
                // Wheels need no skeleton or colouring; FillWheels only places copies and trims
                // their LODs.
                case PartType.Wheel:
                    activePart = partsAray[5];
                    FillWheels();
                    break;
                case PartType.Bib_short:
                    // Clothing uses body bones, with separate setups for female and male variants.
                    if (femaleParts)
                    {
                        activePart = partsAray[7];
                        FillParts(mainSkeletons, true);
                    }
                    else
                    {
                        activePart = partsAray[11];
                        FillParts(mainSkeletons, true);
                    }

                    break;
                case PartType.Bib_long:
                    if (femaleParts)
                    {
                        activePart = partsAray[12];
                        FillParts(mainSkeletons, true);

                    }
                    else
                    {
                        activePart = partsAray[8];
                        FillParts(mainSkeletons, true);
                    }
                    break;
                case PartType.Jersey:
                    if (femaleParts)
                    {
                        activePart = partsAray[13];
                        FillParts(mainSkeletons, true);
                    }
                    else
                    {
                        activePart = partsAray[4];
                        FillParts(mainSkeletons, true);
                    }
                    break;
                case PartType.Shoes:
                    activePart = partsAray[2];
                    FillParts(mainSkeletons, true);
                    break;
                case PartType.Helmet:
                    activePart = partsAray[6];
                    FillParts(mainSkeletons, true);
                    break;
                case PartType.Jacket:
                    activePart = partsAray[0];
                    FillParts(mainSkeletons, true);
                    break;
                case PartType.Sunglasses:
                    activePart = partsAray[1];
                    FillParts(mainSkeletons, true);
                    break;
                // No setup: activePart stays null, nothing is rendered and saving stays disabled.
                case PartType.Accessories:
                case PartType.BackAccessories:
                    break;
            }

            // Uses the UnityEngine.Object bool conversion, true only when a part setup was chosen.
            processSingleButton.interactable = activePart;
            RenderActivePart();
        }

        /// <summary>
        /// Renders the active part into texture and reads it back into a new Texture2D appended to
        /// ListToSave. In single mode the capture is also shown in the preview.
        /// </summary>
        void RenderActivePart()
        {
            if (activePart)
            {
                activePart.gameObject.SetActive(true);
                // The camera is disabled and rendered by hand, so it produces exactly one frame
                // into the target instead of drawing every frame.
                activePart.Camera.targetTexture = texture;
                activePart.Camera.clearFlags = CameraClearFlags.SolidColor;
                if (!RenderExtraDownscaled)
                {
                    activePart.Camera.backgroundColor = Color.clear;
                }

                activePart.Camera.enabled = false;
                activePart.Camera.Render();
                // Alpha recovery runs only when the part has both helper cameras; otherwise the
                // main render's alpha is kept as is.
                if (activePart.CameraBlack && activePart.CameraWhite)
                {
                    activePart.CameraBlack.targetTexture = textureTransparencyBlack;
                    activePart.CameraBlack.Render();
                    activePart.CameraWhite.targetTexture = textureTransparencyWhite;
                    activePart.CameraWhite.Render();
                    RefreshTransparency();
                }

                RenderTexture.active = texture;
                Texture2D readTexture = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
                readTexture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
                readTexture.Apply();
                // Releasing frees the GPU memory; Unity recreates the render texture on its next
                // use as a target.
                texture.Release();
                // Such a capture is shrunk here and again when it is saved, so for a 4096 render
                // it ends up 256 pixels wide.
                if (RenderExtraDownscaled)
                {
                    var fullSizeTexture = readTexture;
                    readTexture = DownscaleTexture(fullSizeTexture);
                    Destroy(fullSizeTexture);
                }
                ListToSave.Add(readTexture);
                // The preview is only updated in single mode; batch mode renders without showing a
                // preview.
                if (singleObjectsParent.gameObject.activeSelf)
                {
                    preview.texture = readTexture;
                    preview.gameObject.SetActive(true);
                }
            }
        }


        /// <summary>
        /// Writes each capture as a PNG to an ExportedIcons folder under persistentDataPath,
        /// creating the folder when needed.
        /// </summary>
        private void SaveScreenshot()
        {
            string path = Path.Combine(Application.persistentDataPath, "ExportedIcons");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            for (int i = 0; i < ListToSave.Count; i++)
            {
                // Example: prefab "abc" with four captures gives abc_0.png to abc_3.png.
                // FileMode.Create overwrites earlier exports of the same name.
                string filename = currentPrefab.name + "_" + i + ".png";
                using (FileStream fileStream = new FileStream(Path.Combine(path, filename), FileMode.Create))
                {
                    // Every saved image is shrunk by Upscale. The full-size texture stays in
                    // ListToSave until the list is cleared for the next part.
                    var downscaledTexture = DownscaleTexture(ListToSave[i]);
                    BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                    binaryWriter.Write(downscaledTexture.EncodeToPNG());
                    Object.Destroy(downscaledTexture);
                }
            }
            

        }

        /// <summary>
        /// Box-filters by Upscale: each output pixel is the plain average of a 4 x 4 block, with
        /// alpha averaged like the colour channels.
        /// </summary>
        public static Texture2D DownscaleTexture(Texture2D source)
        {
            // Integer division drops any leftover rows or columns; a 4096 source gives 1024, and
            // 1026 would also give 256 after two passes.
            int xCount = source.width / Upscale ;
            int yCount = source.height / Upscale ;
            Texture2D newTexture = new Texture2D(xCount, yCount, TextureFormat.RGBA32, false);
            
            // Sixteen samples are summed per output pixel, so dividing by 16 gives their mean.
            float ratio = Upscale * Upscale;

            for (int y = 0; y < yCount; y++)
            {
                for (int x = 0; x < xCount; x++)
                {
                    Color avg = Color.clear;
                    for (int d_y = 0; d_y < Upscale; d_y++)
                    {
                        for (int d_x = 0; d_x < Upscale; d_x++)
                        {
                            var xpos = x * Upscale + d_x;
                            var ypos = y * Upscale + d_y;
                            avg += source.GetPixel(xpos, ypos);
                        }
                    }

                    avg = avg / ratio;
                    newTexture.SetPixel(x, y, avg);
                }
            }

            newTexture.Apply();
            return newTexture;
        }


        /// <summary>
        /// Places one new prefab copy on each parent of the active part, pairing parent i with
        /// skeleton i.
        /// </summary>
        private void FillParts(CharacterMainSkeleton[] mainSkeletons, bool human)
        {
            for (int i = 0; i < activePart.Parents.Length; i++)
            {
                AssignModelToBone(Instantiate(currentPrefab), mainSkeletons[i], activePart.Parents[i], human);
            }
        }

        /// <summary>
        /// Places one prefab copy under each parent, keeps its LOD 0 mesh renderers for later
        /// cleanup and destroys the other LOD renderers.
        /// </summary>
        private void FillWheels()
        {

            for (int i = 0; i < activePart.Parents.Length; i++)
            {
                var loadedModel = Instantiate(currentPrefab, activePart.Parents[i]);

                CharacterPartData part = loadedModel.GetComponent<CharacterPartData>();
                var lod = part.LodLevels[0];
                for (int j = 0; j < lod.MeshRenderers.Count; j++)
                {
                    allActiveObjects.Add(lod.MeshRenderers[j]);
                }

                for (int j = 1; j < part.LodLevels.Length; j++)
                {
                    foreach (var lodLodRenderer in part.LodLevels[j].LodRenderers)
                    {
                        Destroy(lodLodRenderer.gameObject);
                    }
                }
            }
        }


        /// <summary>
        /// Puts the skeleton and model under parent, rebinds the model's skinned meshes to the
        /// skeleton's bones, attaches static meshes to bones and colours the part. It then destroys
        /// the emptied prefab root.
        /// </summary>
        void AssignModelToBone(GameObject loadedModel, CharacterMainSkeleton mainSkeleton, Transform parent, bool human)
        {
            // The skeleton is reset to the parent's origin, so its bones define where the part
            // appears.
            mainSkeleton.transform.parent = parent;
            mainSkeleton.transform.localRotation = Quaternion.identity;
            mainSkeleton.transform.localScale = Vector3.one;
            mainSkeleton.transform.localPosition = Vector3.zero;
            loadedModel.transform.parent = parent;
            loadedModel.transform.localRotation = Quaternion.identity;
            loadedModel.transform.localScale = Vector3.one;
            // The prefab copy is placed 100 units below the parent; its renderers that are moved
            // onto bones below are positioned by those bones instead.
            loadedModel.transform.localPosition = -100 * Vector3.up;
            CharacterPartData part = loadedModel.GetComponent<CharacterPartData>();
            // Only LOD 0 is rendered; renderers of higher LOD levels are destroyed, so the icon
            // shows the most detailed mesh.
            var lod = part.LodLevels[0];
            for (int i = 0; i < lod.MeshRenderers.Count; i++)
            {
                allActiveObjects.Add(lod.MeshRenderers[i]);
            }

            for (int i = 1; i < part.LodLevels.Length; i++)
            {
                foreach (var lodLodRenderer in part.LodLevels[i].LodRenderers)
                {
                    Destroy(lodLodRenderer.gameObject);
                }
            }


            // Human parts bind to the character bones and bike parts to the bike bones of the same
            // skeleton.
            Transform[] Bones;

            if (human)
            {
                Bones = mainSkeleton.BonesCharacter;
            }
            else
            {
                Bones = mainSkeleton.BonesBike;
            }

            foreach (var skinnedMeshRenderer in lod.SkinnedMeshRenderers)
            {
                try
                {
                    // Moving the renderer under this manager keeps it alive when the prefab root
                    // is destroyed at the end.
                    skinnedMeshRenderer.SkinnedMeshRenderer.transform.parent = transform;
                    allActiveSkinnedObjects.Add(skinnedMeshRenderer.SkinnedMeshRenderer);

                    // Indexes maps each bone slot to a skeleton bone. Example: Indexes [5, 2]
                    // gives bones [Bones[5], Bones[2]]. Slots beyond Indexes stay null.
                    var rendererBoneCopy = new Transform[skinnedMeshRenderer.SkinnedMeshRenderer.bones.Length];
                    for (int i = 0; i < skinnedMeshRenderer.Indexes.Length; i++)
                    {
                        rendererBoneCopy[i] = Bones[skinnedMeshRenderer.Indexes[i]];
                    }

                    skinnedMeshRenderer.SkinnedMeshRenderer.bones = rendererBoneCopy;
                    // A negative RootIndex means the first mapped bone becomes the root.
                    var root = skinnedMeshRenderer.RootIndex >= 0 ? Bones[skinnedMeshRenderer.RootIndex] : rendererBoneCopy[0];
                    skinnedMeshRenderer.SkinnedMeshRenderer.rootBone = root;
                }
                catch (Exception ex)
                {
                    // A failure on one renderer is shown and the loop moves on to the next
                    // renderer.
                    ErrorLine.gameObject.SetActive(true);
                    ErrorLine.text = "Error: " + ex.Message;
                }
            }

            // Static meshes are attached to bones keeping their local transform, so they follow
            // the skeleton pose.
            for (int i = 0; i < lod.MeshRenderersIndexes.Count; i++)
            {
                lod.MeshRenderers[i].transform.SetParent(Bones[lod.MeshRenderersIndexes[i]], false);
            }


            // An active but empty override is reported, and the JSON lookup below is used instead.
            if (overrideColorIsOn && overrideColor.IsNullOrEmpty())
            {
                ErrorLine.gameObject.SetActive(true);
                ErrorLine.text = "Override color hash is empty.";
            }

            // Colour source priority: the override text, then the first entry after this ID in the
            // JSON, then the default field.
            string colorHash = this.colorHash;
            if (overrideColorIsOn && !overrideColor.IsNullOrEmpty())
            {
                colorHash = overrideColor;
            }
            else

            {
                // Finds the first occurrence of the ID anywhere in the JSON text and reads the
                // first item of the next bracketed list.
                var findingIndex = json.IndexOf(lastDisplayID);
                if (findingIndex >= 0)
                {
                    findingIndex = json.IndexOf("[", findingIndex) + 1;
                    var commaIndex = json.IndexOf(",", findingIndex);
                    var bracketIndex = json.IndexOf("]", findingIndex);
                    // Example: for ["abc123","x"] the start is the opening quote and the end is
                    // the character before the comma. That gives "abc123 with one quote, which is
                    // removed, leaving abc123. With no comma, the closing bracket ends the item.
                    var endIndex = (commaIndex < 0 ? bracketIndex : Math.Min(commaIndex, bracketIndex)) - 1;
                    colorHash = json.Substring(findingIndex, endIndex - findingIndex).Replace("\"", "").Trim();
                }
            }
            

            // The colour text is first tried through ColorUtils.TryToSunshineColor; if that fails,
            // it is parsed as hex.
            if (!ColorUtils.TryToSunshineColor(colorHash, out var first))
            {
                first = ColorUtils.FromHex(colorHash);
            }
            
            if (part.FirstColorReplacement != null)
            {
                SetPartColor(part.FirstColorReplacement, first);
            }
            else
            {
                Debug.LogError($"In {part.gameObject.name} FirstColorReplacement is missing!");
            }

            if (part.SecondColorReplacement != null)
            {
                // When the flag is set, the second colour group uses the same text as the first;
                // otherwise it uses the part's own SecondColor.
                if (part.SecondColorFromJson)
                {
                    if (!ColorUtils.TryToSunshineColor(colorHash, out var second))
                    {
                        second = ColorUtils.FromHex(colorHash);
                    }

                    SetPartColor(part.SecondColorReplacement, second);
                }
                else
                {
                    SetPartColor(part.SecondColorReplacement.Select(a => (MeshRenderer)a).ToList(),
                        part.SecondColor.ToColor32());
                }
            }

            if (part.ThirdColorReplacement != null)
            {
                if (part.ThirdColorFromJson)
                {
                    // The third lookup passes an extra true argument, so it can give a different
                    // colour from the same text.
                    if (!ColorUtils.TryToSunshineColor(colorHash, out var third, true))
                    {
                        third = ColorUtils.FromHex(colorHash);
                    }

                    SetPartColor(part.ThirdColorReplacement, third);
                }
                else
                {
                    SetPartColor(part.ThirdColorReplacement.Select(a => (MeshRenderer)a).ToList(),
                        part.ThirdColor.ToColor32());
                }
            }
            
            // Only the emptied prefab root goes. Renderers moved out above stay alive and are
            // tracked in allActiveObjects and allActiveSkinnedObjects, which ProcessPart destroys
            // before the next part.
            Destroy(loadedModel.gameObject);
        }

    }

}
