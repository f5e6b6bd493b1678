/*
 * Desktop variant that adds a UINavigation component. It rebuilds the navigation graph on Start
 * and whenever timeline items change, linking the back button, the top bar, the more-info button
 * and the timeline's buttons by direction.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.UserProfile.Career.Timeline;
using UnityEngine.UI;

namespace Sydenor.UI.UserProfile.Career
{
    public class CareerDetailScreenDesktop : CareerDetailScreenBase
    {
        private UINavigation navigation;
        
        #region Life cycle
        
        protected override void Start()
        {
            base.Start();
            
            UpdateNavigation();
        }
        
        #endregion
        
        #region Initialization methods
        protected override void Initialize()
        {
            base.Initialize();

            navigation = AddComponent<UINavigation>();
        }
        #endregion

        protected override void OnTimelineViewItemsChanged()
        {
            base.OnTimelineViewItemsChanged();
            
            UpdateNavigation();
        }

        private List<Node> GetTimelineNavigationNodes(CareerTimelineView timelineView)
        {
            var result = new List<Node>();
            result.AddRange(timelineView.GetNavigationButtons().Select(b => navigation.Add(b)));
            return result;
        }

        /// <summary>
        /// Virtual so a subclass can supply a different node or none; a null result is handled with
        /// the null-conditional below.
        /// </summary>
        protected virtual Node GetMoreInfoNode()
        {
            return navigation.Add(MoreInfoButton.ButtonComponent);
        }
        
        #region Main methods

        private void UpdateNavigation()
        {
            // The graph is rebuilt from scratch each time, so existing nodes are cleared before
            // the current buttons are added again.
            navigation.Clear();

            var backButtonNode = navigation.Add(BackButton.ButtonComponent);

            var topBarButton = topBar.SetNavigation(navigation, backButtonNode);

            var moreInfoNode = GetMoreInfoNode();

            var completedLevelsNodes = GetTimelineNavigationNodes(CareerTimelineView);
            // The timeline buttons are linked as a list, and moving left from them leads to the
            // back button.
            NavigationNodesFactory.CreateListNavigation(completedLevelsNodes, left: backButtonNode);
            var firstCompletedLevelNode = completedLevelsNodes.FirstOrDefault();
            
            backButtonNode.Down(firstCompletedLevelNode).Right(moreInfoNode).Up(topBarButton);
            // From more info, left returns to back, down goes to the first timeline node and up
            // goes to the top bar.
            moreInfoNode?.Left(backButtonNode).Down(firstCompletedLevelNode).Up(topBarButton);

            // Focus starts on the first timeline node, or on the back button when the timeline has
            // no buttons.
            navigation.Default = firstCompletedLevelNode ?? backButtonNode;
            navigation.UpdateTopology();
        }

        #endregion
        
    }
}
