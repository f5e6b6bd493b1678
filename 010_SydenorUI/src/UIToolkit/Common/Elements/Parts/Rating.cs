/*
 * Shows a numeric rating as the child elements of the root's "StarsList", styling each one with a
 * full, half or empty star class. The constructor applies the first rating, and SetStarsRating can
 * be called again to restyle the same stars.
 */
#region

using System.Linq;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

#endregion

namespace Sydenor.UI.UIToolkit.Common.Elements.Parts {
    public class Rating : UitkTemplateScript {
        private readonly VisualElement starsList;

        public Rating(VisualElement root, double rating) : base(root) {
            starsList = root.AssertQ("StarsList");
            SetStarsRating(rating);
        }

        public void SetStarsRating(double rating) {
            int fullStars = (int)rating;
            // Example: 3.7 gives fullStars 3 and a half star because 0.7 >= .5, so stars 0 to 2
            // are full, star 3 is half and the rest are empty. 3.4 gives no half star.
            bool hasHalfStar = (rating - fullStars) >= .5;

            var stars = starsList.Children().ToList();

            for (int i = 0; i < stars.Count; i++) {
                // This removes every class, not just the star ones, so repeated calls never leave
                // a stale state behind.
                stars[i].ClearClassList();

                if (i < fullStars) {
                    stars[i].EnableInClassList("star-full", true);
                } else if (hasHalfStar && i == fullStars) {
                    stars[i].EnableInClassList("star-half", true);
                } else {
                    stars[i].EnableInClassList("star-empty", true);
                }
            }
        }
    }
}
