/*
 * Builds one personal-record card from a cloned template and a PersonalRecordItem. The constructor
 * looks up the required child elements, fills the three labels, shows the sunbeam effect only for
 * all-time records and starts loading the icon. LoadComplete lets the owner await that icon load.
 */
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;
using Spinner = Sydenor.UI.UIToolkit.Common.Elements.Spinner;

namespace Sydenor.UI.UIToolkit.PersonalRecords
{
    /// <summary>
    /// UI controller for 'Personal Record' element.
    /// </summary>
    public class PersonalRecord : UitkTemplateScript
    {
        private readonly RemoteImage image;

        /// <summary>
        /// Waits, without cancellation, on the image load that setting Url in the constructor
        /// starts; PersonalRecordsScreen caps this wait with its own timeout.
        /// </summary>
        public System.Threading.Tasks.Task<bool> LoadComplete => image.WaitForLoad(System.Threading.CancellationToken.None);
        
        public PersonalRecord(VisualElement root, PersonalRecordItem data) : base(root)
        {
            var categoryText = root.AssertQ<Label>("CategoryLabel");
            var typeText = root.AssertQ<Label>("TypeLabel");
            var valueText = root.AssertQ<Label>("ValueLabel");
            image = root.AssertQ<RemoteImage>("Image");
            var effect = root.AssertQ<VisualElement>("Sunbeams");
            Spinner.Spin(effect, 15f);

            // All-time records use the all-time caption key and every other period falls back to
            // the 30-day key; the translated text is upper-cased.
            categoryText.text = I18n.Get(data.Period == PersonalRecordPeriod.AllTime ? "PersonalRecordScreenAllTime" : "PersonalRecordScreen30Days").ToUpper();
            typeText.text = data.RootName;
            valueText.text = PersonalRecordsHelper.FormatQuantity(data.Value, data.Type, UnitSystem);
            
            effect.SetDisplay(data.Period == PersonalRecordPeriod.AllTime);
            image.Url = data.IconUri?.AbsoluteUri;
        }
    }
}
