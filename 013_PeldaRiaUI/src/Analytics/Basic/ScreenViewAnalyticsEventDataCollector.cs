/*
 * Builds the "screen_view" analytics payload. Init assigns a fresh Guid and resets the type to
 * Screen. It then registers element_name, element_type and id as functions over the fields, so
 * later With calls change what they return. Row and column indices are added only when given. The
 * parent screen id is passed on even when it is null.
 */
using System;
using JetBrains.Annotations;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;

namespace PeldaRia.UI.Analytics.Basic
{
    [UsedImplicitly]
    public class ScreenViewAnalyticsEventDataCollector : BaseGenericAnalyticsEventDataCollector
    {
        /// <summary>
        /// Set to a new Guid by every Init; WithId replaces it, and the "id" function reads
        /// whichever value is current.
        /// </summary>
        private Guid                 id;
        /// <summary>
        /// Used only to prefix non-screen names in GetName.
        /// </summary>
        private string               parentScreenPath;
        private AnalyticsComponentType type;

        public override string EventName => "screen_view";

        private string Name { get; set; }

        /// <summary>
        /// A Screen reports its bare name. Any other type gets the parent path as prefix when one
        /// is set, e.g. parent "home" and name "banner" give "home/banner".
        /// </summary>
        private string GetName()
        {
            if (type == AnalyticsComponentType.Screen)
            {
                return Name;
            }
            if (string.IsNullOrEmpty(parentScreenPath))
            {
                return Name;
            }
            return parentScreenPath + "/" + Name;
        }

        public ScreenViewAnalyticsEventDataCollector WithName(string name)
        {
            Name = name;
            return this;
        }

        public ScreenViewAnalyticsEventDataCollector WithType(AnalyticsComponentType componentType)
        {
            type = componentType;
            return this;
        }

        public ScreenViewAnalyticsEventDataCollector WithRowIndex(int? index)
        {
            // A null index adds no parameter at all, rather than a null value.
            if (index != null)
            {
                DataCollector.WithParameterValue("row_index", index);
            }
            return this;
        }

        public ScreenViewAnalyticsEventDataCollector WithColumnIndex(int? index)
        {
            if (index != null)
            {
                DataCollector.WithParameterValue("column_index", index);
            }
            return this;
        }

        public ScreenViewAnalyticsEventDataCollector WithParentScreenPath(string parentPath)
        {
            parentScreenPath = parentPath;
            return this;
        }

        public ScreenViewAnalyticsEventDataCollector WithParentScreenId(Guid? guid)
        {
            // Unlike the indices, this is passed on even when the guid is null.
            DataCollector.WithParameterValue("parent_screen", guid);
            return this;
        }

        public ScreenViewAnalyticsEventDataCollector WithId(Guid guid)
        {
            id = guid;
            return this;
        }

        #region BaseAnalyticsEventDataCollector

        public override void Init(IAnalyticEventDataCollector eventDataCollector)
        {
            base.Init(eventDataCollector);
            id = Guid.NewGuid();
            // Init resets the type, so WithType must be called after Init for it to take effect.
            type = AnalyticsComponentType.Screen;

            DataCollector.WithFuncParameter("element_name", GetName);
            DataCollector.WithFuncParameter("element_type", () => type.ToAnalyticsValue());
            DataCollector.WithFuncParameter("id", () => id);
        }

        #endregion
    }
}
