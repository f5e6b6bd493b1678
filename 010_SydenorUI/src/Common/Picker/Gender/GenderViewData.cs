/*
 * Pairs a gender value with the sprite shown for it. Instances come only from GetGenderViewData,
 * because the constructor is private.
 */
using Sydenor.Backend.User;
using UnityEngine;

namespace Sydenor.UI.Common.Picker.Gender
{
    public class GenderViewData
    {
        public UserGender Gender { get; private set; }
        public Sprite Icon { get; private set; }
        
        private GenderViewData(UserGender gender, Sprite icon)
        {
            Gender = gender;
            Icon = icon;
        }
        
        public static GenderViewData GetGenderViewData(UserGender gender)
        {
            // Each call loads the sprite through Resources.Load. Any value other than Female gets
            // the male icon.
            switch (gender)
            {
                case UserGender.Male:
                    return new GenderViewData(gender, Resources.Load<Sprite>("Images/Design3/gender-male"));
                case UserGender.Female:
                    return new GenderViewData(gender, Resources.Load<Sprite>("Images/Design3/gender-female"));
                default:
                    return new GenderViewData(gender, Resources.Load<Sprite>("Images/Design3/gender-male"));
            }
        }
    }
}
