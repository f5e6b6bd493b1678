/*
 * Fills the route detail data table from a RouteTableViewModel. Average grade, maximum grade,
 * climb and country are shown for every route. Online riders, video quality and a star rating are
 * shown for video routes only. The constructor resolves every label and container once and
 * registers Set as the container-loaded callback. Set reads container.Data and passes country,
 * quality and rating to private helpers. For a non-video route the video-only rows are hidden, and
 * their labels keep whatever text they last had.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class RouteTable : DetailContainerScript
    {
        private readonly FlagImage flagImage;
        private readonly Label countryName;

        private readonly Label videoQuality;
        private readonly Label avgGrade;
        private readonly Label onlineUsers;
        private readonly Label climb;

        private readonly VisualElement starsList;
        private readonly Label ratingScore;
        private readonly Label ratingCount;
        private readonly Label maxGrade;

        private readonly VisualElement onlineUsersContainer;
        private readonly VisualElement videoQualityContainer;
        private readonly VisualElement ratingBox;
        
        private readonly VisualElement avgGradeContainer;

        public RouteTable(VisualElement root, DetailPageDataTableContainer<RouteTableViewModel> container) : this(
            root)
        {
            InitContainer(container);
        }

        public RouteTable(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageDataTableContainer<RouteTableViewModel>>(Set);

            flagImage = root.AssertQ("Country").AssertQ<FlagImage>();
            countryName = root.AssertQ("Country").AssertQ<Label>("CountryName");

            videoQualityContainer = root.AssertQ("VideoQuality");
            videoQuality = videoQualityContainer.AssertQ<Label>("Value");
            avgGradeContainer = root.AssertQ("AvgGrade");
            avgGrade = avgGradeContainer.AssertQ<Label>("Value");
            
            onlineUsersContainer = root.AssertQ("OnlineUsers");
            onlineUsers = onlineUsersContainer.AssertQ<Label>("Count");
            
            climb = root.AssertQ("Climb").AssertQ<Label>("Value");

            ratingBox = root.AssertQ("Rating");
            starsList = ratingBox.AssertQ("StarsList");
            ratingScore = ratingBox.AssertQ<Label>("Score");
            ratingCount = ratingBox.AssertQ<Label>("Count");

            maxGrade = root.AssertQ("MaxGrade").AssertQ<Label>("Value");
        }

        public void Set(DetailPageDataTableContainer<RouteTableViewModel> container)
        {
            var data = container.Data;
            // Taken from IsVideoRoute alone; whether the route is AR only affects the quality text
            // built in SetQuality.
            var isArVideoRoute = data.IsVideoRoute;
            
            avgGrade.text = Units.FormatSlope(data.AvgPercent);
            maxGrade.text = Units.FormatSlope(data.MaxPercent);
            climb.text = Units.FormatClimb(data.AscendedMeters, UnitSystem);
            SetCountry(data.CountryCodeIso);

            // Online count, quality and rating are filled only for video routes, since the rows
            // that show them are hidden otherwise.
            if (isArVideoRoute)
            {
                onlineUsers.text = data.OnlineRidersCount.ToString();
                SetQuality(data.IsAr, data.VideoQuality);
                SetRating(data.Rating, data.RatingsCount);
            }

            // Set containers per route type
            ratingBox.SetDisplay(isArVideoRoute);
            onlineUsersContainer.SetDisplay(isArVideoRoute);
            videoQualityContainer.SetDisplay(isArVideoRoute);
            // The top-item class goes on the grade entry only while the video-only rows are
            // hidden. It is removed again when a video route is set later.
            avgGradeContainer.EnableInClassList("route-table__item--top", !isArVideoRoute);
        }

        private void SetCountry(string countryCode)
        {
            // Looks up the ISO 3166 entry by two-letter code, ignoring case. First throws
            // InvalidOperationException when nothing matches, which includes a null code. The flag
            // then gets the list's own casing of the code, not the casing of the input.
            var countryInfo = MPCommon.Messages.CountryIso3166.Countries.First(country => 
                string.Equals(country.TwoLetterCode, countryCode, 
                    StringComparison.OrdinalIgnoreCase));
            flagImage.CountryCode = countryInfo.TwoLetterCode;
            countryName.text = countryInfo.Translate();
        }

        private void SetRating(double rating, int count)
        {
            // Each of the five stars gets exactly one of full, half or empty, and StarsList must
            // hold at least five children. For a rating of 3.5, stars 1 to 3 are full and star 4
            // is half, since 3.5 ≥ 3.5 and 3.5 < 4. Star 5 is empty, since 3.5 < 4.5.
            for (var i = 0; i < 5; i++)
            {
                var star = starsList[i];
                star.EnableInClassList("star-full", rating >= i + 1);
                star.EnableInClassList("star-half", rating >= i + 0.5 && rating < i + 1);
                star.EnableInClassList("star-empty", rating < i + 0.5);
            }
            
            // The score always shows one decimal place, so a rating of 4 reads "4.0". A count of
            // 12 reads "(12x)".
            ratingScore.text = string.Format("{0:0.0}", rating);
            ratingCount.text = string.Format("({0}x)", count);
        }

        private void SetQuality(bool isAr, RouteVideoQuality quality)
        {
            // Features are joined with ", ", with AR first, so an AR route in UHD shows "AR, 4K".
            // A quality outside the four listed cases adds nothing, so a non-AR route with such a
            // quality gets an empty label.
            List<string> features = new List<string>();
            if (isAr)
            {
                features.Add("AR");
            }

            switch (quality)
            {
                case RouteVideoQuality.Unknown:
                    features.Add(I18n.Get("RouteDetailTableNoVideoLabel"));
                    break;
                
                case RouteVideoQuality.FullHD:
                    features.Add("HD");
                    break;
                
                case RouteVideoQuality.QHD:
                    features.Add("2K");
                    break;
                
                case RouteVideoQuality.UHD:
                    features.Add("4K");
                    break;
            }
            
            videoQuality.text = string.Join(", ", features);
        }
    }
}
