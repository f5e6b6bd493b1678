/*
 * Builds pools of loading screen images, one per content type, from a backend client, and picks
 * one at random for a given content type. The constructor creates an empty pool for every content
 * type except Unknown. DataInit must run afterwards to fill the pools; until it has,
 * GetRandomIdTuple returns a pair of nulls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Random = UnityEngine.Random;

namespace Sydenor.Backend.LoadingScreens
{
    public class LoadingScreenManager : IUserDataLoader
    {
        public bool WaitForDataInit => true;
        
        private readonly IBffLoadingScreensClient loadingScreensClient;
        private readonly Dictionary<TrainingLoadingScreenContentType, List<(string url, string description)>> contentTypeToImageData = new();
        
        public LoadingScreenManager(IBffLoadingScreensClient loadingScreensClient)
        {
            this.loadingScreensClient = loadingScreensClient;
            foreach (var contentType in Enum.GetValues(typeof(TrainingLoadingScreenContentType)))
            {
                if ((TrainingLoadingScreenContentType) contentType == TrainingLoadingScreenContentType.Unknown) continue;
                contentTypeToImageData.Add((TrainingLoadingScreenContentType)contentType, new List<(string url, string description)>());
            }
        }

        /// <summary>
        /// Appends rather than replaces, so a second call doubles every entry. An entry listing
        /// both JustDrive and SmartRide lands twice in the JustRide pool, because both map to it.
        /// </summary>
        public async Task DataInit(CancellationToken ct)
        {
            var loadingScreens = await loadingScreensClient.GetAsync(ct);
            foreach (var data in loadingScreens.Data)
            {
                foreach (var contentType in data.TrainingTypes.ToContentType())
                {
                    if (contentType == TrainingLoadingScreenContentType.Unknown) continue;
                    // Duplication makes a uniform pick weighted: weight 3 beside another entry of
                    // weight 1 is picked 3 times in 4. A weight of zero or less adds nothing.
                    for (var i = 0; i < data.Weight; i++)
                    {
                        contentTypeToImageData[contentType].Add((data.ImageUrl, data.Description));
                    }
                }
            }
        }
        
        public (string url, string description) GetRandomIdTuple(TrainingLoadingScreenContentType contentType)
        {
            if (contentType == TrainingLoadingScreenContentType.Unknown)
            {
                return (null, null);
            }
            
            var availableData = contentTypeToImageData[contentType];
            if (availableData.Any())
            {
                // Unity's integer Random.Range excludes the upper bound, so the index stays within
                // 0..Count-1.
                var randomData = availableData[Random.Range(0, availableData.Count)];
                var url = randomData.url;
                var description = randomData.description;
                
                return (url, description);
            }

            return (null, null);
        }
    }
}
