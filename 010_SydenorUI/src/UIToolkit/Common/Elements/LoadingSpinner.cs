/*
 * Shows a centred, rotating image over its area, animated by a Spinner that the constructor
 * creates on an inner child element. The child has a fixed pixel size or fills the overlay, and
 * changing SpinnerSize or FullSize resizes it. ShowUpUntil shows the overlay until a Task
 * finishes. CreateOnButton puts the overlay inside an absolutely positioned wrapper on a button.
 * The button overload of ShowUpUntil relies on that wrapper being the spinner's parent when it
 * hides the button's other children and soft-disables the button for the wait.
 */
using System.Linq;
using System.Threading.Tasks;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements {
    [UxmlElement("LoadingSpinner")]
    public partial class LoadingSpinner : VisualElement {
        private const string SpinnerIconPath = "Images/Design3/icon-spinner";

        private const float DefaultSpinnerSize = 48;

        public const string UssClassName = "load-overlay";

        private VisualElement spinner;

        private readonly Spinner spin;

        private bool fullSize;

        private static Texture2D defaultSpinnerTexture;

        private Texture2D spinnerTexture;

        private float spinnerSize = DefaultSpinnerSize;

        private float spinnerSecondsPerRotation = 2;

        [Header("Spinner settings")]
        [UxmlAttribute("spinner-size")]
        public float SpinnerSize {
            get => spinnerSize;
            set {
                if (spinnerSize == value) {
                    return;
                }

                spinnerSize = value;
                UpdateEffectSize();
            }
        }

        [UxmlAttribute]
        public bool FullSize {
            get => fullSize;
            set {
                if (fullSize == value) {
                    return;
                }

                fullSize = value;
                UpdateEffectSize();
            }
        }

        [UxmlAttribute("spinner-texture")]
        public Texture2D SpinnerTexture {
            get => spinnerTexture;
            set {
                if (spinnerTexture == value) {
                    return;
                }

                spinnerTexture = value;
                spinner.style.backgroundImage = spinnerTexture;
            }
        }

        [UxmlAttribute]
        public float SpinnerSecondsPerRotation {
            get => spinnerSecondsPerRotation;
            set {
                if (spinnerSecondsPerRotation == value) {
                    return;
                }

                spinnerSecondsPerRotation = value;
                spin.SecondsPerRotation = spinnerSecondsPerRotation;
            }
        }

        public LoadingSpinner() {
            pickingMode = PickingMode.Ignore;

            AddToClassList(UssClassName);
            style.alignItems = Align.Center;
            style.justifyContent = Justify.Center;

            spinner = new VisualElement {
                pickingMode = PickingMode.Ignore
            };
            spinner.AddToClassList("spinner");
            // The default texture is loaded once into a static field that every instance shares.
            // SpinnerTexture replaces the image only on this instance, and its getter returns null
            // until it is set.
            spinner.style.backgroundImage = defaultSpinnerTexture ??= Resources.Load<Texture2D>(SpinnerIconPath);

            // The constructor applies the pixel size directly, because UpdateEffectSize runs only
            // when a property changes. Setting the minimum size as well stops flex layout from
            // shrinking the image.
            spinner.style.width = spinner.style.minWidth = spinnerSize;
            spinner.style.height = spinner.style.minHeight = spinnerSize;
            // Spinner takes the current rate as a value here. Later changes reach it only through
            // the SpinnerSecondsPerRotation setter.
            spin = new Spinner(spinner, SpinnerSecondsPerRotation);

            Add(spinner);
        }

        public static LoadingSpinner CreateOnButton(Button button) {
            var wrapper = new VisualElement {
                name = "SpinnerCentering"
            };
            button.Add(wrapper);
            wrapper.style.position = Position.Absolute;
            // Zero left and right insets stretch the wrapper across the button's width, and the
            // overlay's centre alignment then centres the image inside it.
            wrapper.style.left = wrapper.style.right = 0;

            var spinner = new LoadingSpinner();
            // The overlay starts hidden and stays hidden until ShowUpUntil displays it.
            spinner.SetDisplay(false);

            wrapper.Add(spinner);
            return spinner;
        }

        public async void ShowUpUntil(Task task) {
            this.SetDisplay(true);
            try {
                await task;
            }
            finally {
                this.SetDisplay(false);
            }
        }

        public async void ShowUpUntil(Task task, Button buttonToDisable) {
            // A task that has already completed returns at once, so the button is never hidden or
            // disabled for it.
            if (task.IsCompleted) {
                return;
            }

            // Here this.parent is the CreateOnButton wrapper. Skipping it hides the button's label
            // and icons while the spinner stays visible.
            buttonToDisable.Children()
               .Where(x => x != this.parent)
               .ForEach((VisualElement e) => e.SetVisible(false));
            this.SetDisplay(true);
            buttonToDisable.SetSoftEnabled(false);
            try {
                // The delay keeps the spinner up for at least 250 ms. For example, a task that
                // ends after 40 ms still shows the spinner for about 250 ms.
                await Task.WhenAll(task, Task.Delay(250));
            }
            finally {
                // Every child is made visible again, including the wrapper that was never hidden.
                // This runs even when the task faults.
                buttonToDisable.Children()
                   .ForEach((VisualElement e) => e.SetVisible(true));
                this.SetDisplay(false);
                buttonToDisable.SetSoftEnabled(true);
            }
        }

        /// <summary>
        /// With FullSize set, the image is 100% of the overlay in both directions. Otherwise it is
        /// a square of spinnerSize pixels.
        /// </summary>
        private void UpdateEffectSize() {
            if (fullSize) {
                spinner.style.width = spinner.style.minWidth = new Length(100f, LengthUnit.Percent);
                spinner.style.height = spinner.style.minHeight = new Length(100f, LengthUnit.Percent);
            } else {
                spinner.style.width = spinner.style.minWidth = spinnerSize;
                spinner.style.height = spinner.style.minHeight = spinnerSize;
            }
        }
    }
}
