/*
 * Plays the personal-records reveal. SetData hands the full list to the controller, rebuilds up to
 * four record cards from the template and starts a timed sequence: it spins out the background,
 * shows the header, waits for the card images, then reveals each card and finally the continue
 * button. LoadViews must run before SetData, since it finds the header, list, button and
 * background that SetData and the animation touch. A shared CancellationTokenSource lets a newer
 * SetData stop an older sequence, and Update swaps a mobile style sheet by layout height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Spinner = Sydenor.UI.UIToolkit.Common.Elements.Spinner;

namespace Sydenor.UI.UIToolkit.PersonalRecords
{
    /// <summary>
    /// Shows Personal Records summary.
    /// </summary>
    public class PersonalRecordsScreen : UitkScreen, IScaling<DashboardScaling>
    {
        [SerializeField]
        private VisualTreeAsset personalRecordAsset = default;
        [SerializeField]
        private StyleSheet mobileStyleAsset = default;

        private readonly List<PersonalRecord> recordItems = new();
        
        /// <summary>
        /// Replaced on every SetData; cancelling the previous source makes an older SetAnimations
        /// run return at its next check instead of toggling classes on the new cards.
        /// </summary>
        private CancellationTokenSource animationCts;

        private Button continueButton;
        private VisualElement rotatingEffect;
        private VisualElement header;
        private VisualElement recordList;
        
        private PersonalRecordsScreenController controller;

        public override string AnalyticName => "activity-summary/personal-records";

        protected override UitkScreenController CreateController()
        { 
            return controller = gameObject.AddComponent<PersonalRecordsScreenController>();
        }

        public void SetData(IReadOnlyCollection<PersonalRecordItem> records)
        {
            controller.Set(records);
            
            animationCts?.Cancel();
            animationCts = new CancellationTokenSource();
            PrepareAnimationState();
            
            recordList.Clear();
            recordItems.Clear();

            var recordLoad = new List<Task<bool>>();
            // Only the first four records get cards, although the controller still receives the
            // full count.
            foreach (var record in records.Take(4))
            {
                var recordItem = new PersonalRecord(personalRecordAsset.CloneTree(), record);
                recordItem.Root.AddToClassList("record");
                recordItem.Root.AddToClassList("hidden");
                recordItem.Root.style.alignSelf = Align.Center;
                recordLoad.Add(recordItem.LoadComplete);
                recordList.Add(recordItem.Root);
                recordItems.Add(recordItem);
            }

            // Completes when every card's image has loaded or after 5 seconds, whichever comes
            // first, so a slow image load cannot hold the reveal back longer than that.
            var recordLoadTask = Task.WhenAny(Task.WhenAll(recordLoad), Task.Delay(5_000));
            SetAnimations(recordLoadTask, animationCts.Token);
        }

        protected override void Update()
        {
            SetMobileLayoutStyleSheet();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            rotatingEffect = root.AssertQ<VisualElement>("RotatingEffect");
            Spinner.Spin(rotatingEffect, 100f);

            header = root.AssertQ("Header");
            recordList = root.AssertQ("RecordList");
            
            continueButton = root.Q<Button>("ContinueButton");
            continueButton.clicked += controller.Close;
            
            // Set callbacks for updating layout
            root.RegisterCallback<GeometryChangedEvent>(e => 
            {
                LayoutBackground();
            }, TrickleDown.NoTrickleDown);
            // Runs once right away so the background is sized even if no geometry change follows;
            // PrepareAnimationState then keeps everything hidden until SetData starts the
            // sequence.
            LayoutBackground();
            PrepareAnimationState();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = continueButton;
        }
        
        /// <summary>
        /// Sizes the rotating background so that it covers the whole screen diagonal.
        /// </summary>
        private void LayoutBackground()
        {
            // Skips sizing while the root has no usable size: IsNormal rejects zero, NaN,
            // infinities and subnormals, and widths or heights under 2 are ignored too.
            if (!float.IsNormal(root.contentRect.width) || root.contentRect.width < 2f || !float.IsNormal(root.contentRect.height) || root.contentRect.height < 2f)
            {
                return;
            }
            
            // For a 1920 by 1080 root the diagonal is about 2203, so the effect becomes about 2203
            // square with margins of about -1101.5, shifting it up and left by half its size so it
            // still covers the corners as it rotates.
            var diagonal = Mathf.Sqrt(root.contentRect.width * root.contentRect.width + root.contentRect.height * root.contentRect.height);

            rotatingEffect.style.width = diagonal;
            rotatingEffect.style.height = diagonal;
            rotatingEffect.style.marginLeft = -diagonal / 2;
            rotatingEffect.style.marginTop = -diagonal / 2;
        }
        
        private void PrepareAnimationState()
        {
            rotatingEffect.EnableInClassList("extended", true);
            header.EnableInClassList("hidden", true);
            header.EnableInClassList("compact", false);
            continueButton.EnableInClassList("hidden", true);
            recordItems.ForEach(x => x.Root.EnableInClassList("hidden", true));
        }

        /// <summary>
        /// Header compaction waits for the later of 1.2 s plus 1.8 s and the capped image load,
        /// both counted from SetData; if the images finish 4 s after SetData the header compacts at
        /// 4 s, and if they finish at once it compacts at 3 s.
        /// </summary>
        private async void SetAnimations(Task recordLoadTask, CancellationToken ct)
        {
            await Task.Delay(500);
            if (ct.IsCancellationRequested)
            {
                return;
            }
            
            rotatingEffect.EnableInClassList("extended", false);
            await Task.Delay(700);
            if (ct.IsCancellationRequested)
            {
                return;
            }
            header.EnableInClassList("hidden", false);
            await Task.WhenAll(Task.Delay(1800), recordLoadTask);
            if (ct.IsCancellationRequested)
            {
                return;
            }
            
            // Move the header to top
            header.EnableInClassList("compact", true);
            await Task.Delay(1_000);
            // After a further one-second pause the cards appear one per second, so four cards take
            // about 5 seconds after the header compacts.
            foreach (var record in recordItems)
            {
                await Task.Delay(1_000);
                if (ct.IsCancellationRequested)
                {
                    return;
                }
                
                record.Root.EnableInClassList("hidden", false);
            }

            await Task.Delay(500);
            continueButton.EnableInClassList("hidden", false);
            await Task.Delay(100);
            ReScan();
        }
        
        private void SetMobileLayoutStyleSheet()
        {
            // Does nothing until the root exists and has a normal layout height. Above 920 the
            // mobile sheet is removed and at 920 or below it is added, and because Update calls
            // this every frame, a change in height switches the layout.
            if (root == null || !float.IsNormal(root.layout.height))
            {
                return;
            }
            
            if (root.layout.height > 920)
            {
                root.styleSheets.Remove(mobileStyleAsset);
            }
            else
            {
                root.styleSheets.Add(mobileStyleAsset);
            }
        }
		
    }
}
