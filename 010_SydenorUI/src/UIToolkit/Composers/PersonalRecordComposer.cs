/*
 * Builds a personal-record image from a route preview background, one main record box and up to
 * three secondary boxes, each with a remote badge image and formatted labels. CreateImage fills
 * the boxes and collects every RemoteImage it gave a URL. It waits for all of them under one
 * shared ten-second cancellation, and only then asks the base composer to capture the panel. If
 * any load fails, the failed URLs are logged and the composer closes and returns null, as it also
 * does for empty input.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Composers
{
    public class PersonalRecordComposer : UitkComposer
    {
        private const int LoadTimeoutMilliseconds = 10000;

        private VisualElement background;
        private RemoteImage backgroundImage;
        private VisualElement mainBox;
        private VisualElement[] secondaryBoxes;

        public override void Init()
        {
            base.Init();
            
            background = root.AssertQ("Background");
            backgroundImage = background.Q<RemoteImage>("BackgroundImage");
            mainBox = root.AssertQ("MainBox");
            // Secondary boxes are taken in layout order, and box i later shows records[i+1].
            secondaryBoxes = root.AssertQ("SecondaryBoxes").Children().ToArray();
        }
        
        public async Task<Texture2D> CreateImage(string routePreviewImageUrl, System.Collections.Generic.IReadOnlyList<PersonalRecordItem> records)
        {
            if (records == null || records.Count < 1 || string.IsNullOrEmpty(routePreviewImageUrl))
            {
                Close();
                return null;
            }
            
            // The first record goes to the main box, so at most three of the rest are shown. For
            // example, 5 records give min(3, 4) = 3, and 1 record gives 0.
            var secondaryBoxCount = Math.Min(3, records.Count - 1);
            
            // Boxes past the used count are hidden so the layout shows only filled records.
            secondaryBoxes
                .Skip(secondaryBoxCount)
                .ForEach(x => x.SetDisplay(false));

            var imagesToLoad = new System.Collections.Generic.List<RemoteImage>
            {
                backgroundImage
            };
            
            // The background image is listed first in imagesToLoad, so its load result is the
            // first one checked.
            backgroundImage.Url = routePreviewImageUrl;

            imagesToLoad.Add(SetUpRecord(mainBox, records[0]));
            for (var i = 0; i < secondaryBoxCount; i++)
            {
                imagesToLoad.Add(SetUpRecord(secondaryBoxes[i], records[i+1]));
            }

            using var imageLoadCts = new System.Threading.CancellationTokenSource(LoadTimeoutMilliseconds);
            var imageLoadResult = await Task.WhenAll(imagesToLoad.Select(x => x.WaitForLoad(imageLoadCts.Token)).ToArray());
            if (imageLoadResult.All(x => x))
            {
                return await Compose();
            }
            else
            {
                // Task.WhenAll keeps the input order, so result index i matches imagesToLoad[i]
                // and picks out the failed image's URL.
                var failedUrlList = imagesToLoad.Where((x, i) => !imageLoadResult[i]).Select(x => x.Url).ToList();
                
                log.Warn("PersonalRecordComposer: One or more images failed to load\n{FailedUrlList}", string.Join("\n", failedUrlList)); 
                Close();
                return null;
            }
        }

        private RemoteImage SetUpRecord(VisualElement box, PersonalRecordItem record)
        {
            var image = box.AssertQ<RemoteImage>("BadgeImage");
            var type = box.AssertQ<Label>("TypeLabel");
            var name = box.AssertQ<Label>("NameLabel");
            var value = box.AssertQ<Label>("ValueLabel");
            
            type.text = PersonalRecordsHelper.FormatPeriodType(record.Period).ToUpper();
            name.text = record.RootName;
            value.text = PersonalRecordsHelper.FormatQuantity(record.Value, record.Type, UnitSystem);
            
            // A record without an icon sets a null URL on its badge image.
            image.Url = record.IconUri?.AbsoluteUri;
            
            return image;
        }
    }
}
