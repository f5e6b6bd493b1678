/*
 * Filter chip for a country. The label is the translated name, the icon is a sprite built from the
 * country, and the two-letter code becomes the filter tag; Style then sizes the image to a 32 by
 * 21 flag shape.
 */
using MPCommon.Messages;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Search
{
    public class CountryFilterButtonExtraCrossView : FilterButtonExtraCrossView
    {
        public CountryIso3166 Country { get; private set; }

        public void Set(CountryIso3166 country)
        {
            Set(country.Translate(), country.CreateSprite(), country.TwoLetterCode);
            
            Country = country;
        }

        protected override void Style()
        {
            base.Style();
            
            if (Image != null)
            {
                image.Size = new Vector2(32, 21);
            }
        }
    }
}
