/*
 * Extension helpers that turn backend career data into UI values. A level's hex colour string
 * becomes a Color, and a friend level or sub-level id becomes the matching level view model from
 * the career manager.
 */
using NLog;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Levels;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Consts;
using PeldaRia.Logging;
using System;
using UnityEngine;

namespace Sydenor.UI.Career.Levels
{
    public static class CareerMainLevelUiExtensions
    {
        static readonly ILogger Log = SydenorLogger.GetLogger();

        public static Color GetColor(this CareerMainLevelData thiz)
        {
            try
            {
                return ColorUtils.FromHex(thiz.Color);
            }
            catch (Exception e)
            {
                // A parse failure is logged with the raw colour string and falls back to dark gray
                // instead of throwing to the caller.
                Log.Error(e, "Unable to parse {" + nameof(CareerMainLevelData.Color) + "}: {" + nameof(CareerMainLevelData.Color) + "Value}"  , nameof(CareerMainLevelData.Color), thiz.Color);
                return Colors.DarkGray;
            }
        }

        public static CareerLevelViewModel GetLevelModel(this FriendCareerLevelStateData levelData
            , CareerManager careerManager)
        {
            // Ids of the form "level-N" are one-based. "level-3" gives the text after the prefix,
            // 3, and looks up index 2. Null data, an empty id, an id without "level-" or a
            // non-numeric suffix returns null.
            if (!string.IsNullOrEmpty(levelData?.Id) && levelData.Id.Contains("level-")
                && int.TryParse(levelData.Id[("level-".Length)..], out var levelId)) 
                return careerManager.GetLeveViewModelByIndex(levelId - 1);
            return null;
        }
        
        public static CareerLevelViewModel GetLevelModel(this CareerSubLevelData levelData
            , CareerManager careerManager)
        {
            // Same parsing as the friend overload, so "level-1" maps to index 0.
            if (!string.IsNullOrEmpty(levelData?.Id) && levelData.Id.Contains("level-")
                && int.TryParse(levelData.Id[("level-".Length)..], out var levelId)) 
                return careerManager.GetLeveViewModelByIndex(levelId - 1);
            return null;
        }
    }
}
