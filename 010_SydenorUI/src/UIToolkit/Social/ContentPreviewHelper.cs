/*
 * Rewrites a label's text so that each URL matching a usable content preview shows as that
 * preview's title, tinted with the design link color and wrapped in a rich-text link tag.
 * Releasing the pointer on such a link runs the preview's navigate action. The previews that were
 * placed in the text are returned.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Social.Model;
using Sydenor.UI.Common.Consts;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Social
{
    public static class ContentPreviewHelper
    {
        /// <returns>Returns used previews, which are not changed</returns>
        public static IReadOnlyList<ContentPreviewItemData> ApplyEnrichedTextWithLinks(this Label label, string content, List<ContentPreviewItemData> contentPreviews)
        {
            List<ContentPreviewItemData> usedContentPreviews = new List<ContentPreviewItemData>();
            
            // With no previews the text is shown unchanged and the returned list is empty.
            if (contentPreviews == null || contentPreviews.Count == 0)
            {
                label.text = content;
                return usedContentPreviews;
            }

            var linkColor = "#" + ColorUtility.ToHtmlStringRGB(Colors.Design3.Link.Rest);
            
            var linkActions = new Dictionary<string, ContentPreviewItemData>();
            for (int i = 0; i < contentPreviews.Count; i++)
            {
                var contentPreview = contentPreviews[i];
                // A preview is used only if it has a Url, a Title and a NavigateAction, and its
                // Url occurs in the current text.
                if(string.IsNullOrEmpty(contentPreview?.Url) || string.IsNullOrEmpty(contentPreview.Title) || contentPreview.NavigateAction == null)
                    continue;
                if(!content.Contains(contentPreview.Url))
                    continue;

                // The id is the preview's list index, so skipped entries leave gaps: if only
                // previews 0 and 2 are used, the tags carry ids "0" and "2".
                var linkId = i.ToString();
                linkActions[linkId] = contentPreview;

                usedContentPreviews.Add(contentPreview);
                
                content = content.Replace(contentPreview.Url, $"<link=\"{linkId}\"><color={linkColor}>{contentPreview.Title}</color></link>");
            }

            if (linkActions.Count > 0)
            {
                label.enableRichText = true;
                label.text = content;
                // The handler captures the dictionary and maps the clicked link id back to its
                // preview.
                label.RegisterCallback<PointerUpLinkTagEvent>(evt =>
                {
                    if (linkActions.TryGetValue(evt.linkID, out var item))
                    {
                        item.NavigateAction?.Process().AsyncCall();
                    }
                });
            }
            else
            {
                label.text = content;
            }

            return usedContentPreviews;
        }
    }
}
