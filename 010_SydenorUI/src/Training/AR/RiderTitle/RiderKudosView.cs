using MPCommon.Messages;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Training.AR.RiderTitle
{
    /// <summary>
    /// View showing the last received kudos.
    /// </summary>
    public class RiderKudosView : UIRect
    {
        /// <summary>
        /// Amount of seconds the kudos is shown above the rider.
        /// </summary>
        const float KudosSecondsToShow = 5;

        /// <summary>
        /// Number of seconds until the kudos is shown.
        /// </summary>
        private float kudosTimeLeft;

        /// <summary>
        /// Text with icon and color based on KudosType.
        /// </summary>
        private UIImage kudosImage;

        /// <summary>
        /// Icon for KudosType.Nice
        /// </summary>
        private static Sprite niceIcon;

        /// <summary>
        /// Icon for KudosType.GoAhead
        /// </summary>
        private static Sprite goAheadIcon;

        /// <summary>
        /// Icon for KudosType.FollowMe
        /// </summary>
        private static Sprite followMeIcon;

        protected override void Initialize()
        {
            base.Initialize();

            // The timer starts at zero, so nothing shows until ShowKudos is called.
            kudosTimeLeft = 0;

            // cache icons for later use
            if (niceIcon == null)
            {
                // The sprites are static and load on first use, so every label instance shares one
                // copy.
                niceIcon = Resources.Load<Sprite>("Images/Design3/Training/icon-kudos-nice");
            }
            if (goAheadIcon == null)
            {
                goAheadIcon = Resources.Load<Sprite>("Images/Design3/Training/icon-kudos-go-ahead");
            }
            if (followMeIcon == null)
            {
                followMeIcon = Resources.Load<Sprite>("Images/Design3/Training/icon-kudos-follow-me");
            }

            // set up kudos text
            kudosImage = Create<UIImage>(transform, "kudosImage");
            kudosImage.Active = true;

            // The image fills the whole 84x71 view. It starts inactive so LateUpdate skips it
            // until a kudos arrives.
            Size = new Vector2(84, 71);
            kudosImage.Size = Size;
            kudosImage.Position = Vector2.zero;
            kudosImage.Active = false;
        }

        /// <summary>
        /// Show received kudos above rider.
        /// </summary>
        /// <param name="type">KudosType</param>
        public void ShowKudos(KudosType type)
        {
            // find icon for KudosType and show it
            kudosImage.Sprite = type switch
            {
                KudosType.Kudos => niceIcon,
                KudosType.TakePull => goAheadIcon,
                KudosType.FollowMe => followMeIcon,
                _ => null,
            };

            // no icon found for kudos type -> don't show kudos
            if (kudosImage.Sprite == null)
            {
                // Unknown kudos types leave the view hidden, and any kudos already showing keeps
                // its timer.
                return;
            }

            // A new kudos restarts the full 5-second display, even if another one is still
            // showing.
            kudosTimeLeft = KudosSecondsToShow;

            // enable so LateUpdate update the alpha
            // below 1, kudos are invisible
            kudosImage.Alpha = 0;

            kudosImage.Active = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Hiding the image on disable means a partly shown kudos does not resume when the view
            // is enabled again.
            kudosImage.Active = false;
        }

        void LateUpdate()
        {
            if (!kudosImage.Active)
            {
                return;
            }

            // set up timer
            kudosTimeLeft -= Time.deltaTime;

            // reset variables on timeout
            if (kudosTimeLeft <= 0)
            {
                // The view only deactivates; the next ShowKudos resets the timer.
                kudosImage.Active = false;
                return;
            }

            // molded from Design 3 Visualization Training
            // example scaling in general: https://learnopengl.com/Getting-started/Transformations
            float[] yPositions = {
                72,
                24,
                10,
                6,
                3,
                0,
                -3,
                -6,
                -10,
                -24,
                -72,
            };

            // value between 0 and 1
            float progress = 1 - (kudosTimeLeft / KudosSecondsToShow);

            // interpolation factor between (clamped between 0 and index of last element)
            float posIndexFactor = Mathf.Clamp(
                progress * (yPositions.Length - 1),
                0,
                yPositions.Length - 1
            );
            // Floor and ceil pick the two neighbouring keyframes. For example, progress 0.55 gives
            // factor 5.5, so the result is halfway between keyframes 5 and 6 (0 and -3), which is
            // -1.5.
            int posIndexLower = Mathf.FloorToInt(posIndexFactor);
            int posIndexUpper = Mathf.CeilToInt(posIndexFactor);

            // linear interpolation
            float position = Mathf.Lerp(
                yPositions[posIndexLower],
                yPositions[posIndexUpper],
                (posIndexFactor - posIndexLower)
            );

            // alpha runs on a different schedule
            // final value here must also lead to alpha = 0

            // values between -3 and 3
            float alphaFactor = 6 * (progress - 0.5f);
            // Alpha ramps 0 to 1 over the first sixth of the duration, stays at 1, then fades over
            // the last sixth. For example, progress 0.1 gives factor -2.4 and alpha 0.6. At
            // progress 0 and 1 the alpha is 0.
            float alpha = System.Math.Clamp(3 - Mathf.Abs(alphaFactor), 0, 3);

            kudosImage.Position = new Vector2(0, position);
            kudosImage.Alpha = Mathf.Clamp01(alpha);
        }
    }
}
