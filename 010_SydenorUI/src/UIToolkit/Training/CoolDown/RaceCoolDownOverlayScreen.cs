/*
 * Adds a race results view to the cooldown overlay: up to five finishers in a list and the user's
 * own result in a separate box, with each row cloned from a template taken from the layout.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Sydenor.Backend.Route.Detail;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.CoolDown {
  public class RaceCoolDownOverlayScreen : CoolDownOverlayScreen {
    
    private VisualElement resultsList;
    private VisualElement myResultBox;
    private VisualTreeAsset template;
    
    protected override void LoadViews() {
      base.LoadViews();
      resultsList = root.AssertQ("ResultsList");
      myResultBox = root.AssertQ("MyResultBox");
      
      // The sample Result element supplies the row template, and Clear then removes it along with
      // anything else in the list.
      template = resultsList.AssertQ("Result").GetTemplate();
      resultsList.Clear();
    }

    /// <summary>
    /// Returns false without touching the views when they are not loaded, the list is null or
    /// empty, or userResult is null. A null first entry also returns false, but only after both
    /// containers have been cleared.
    /// </summary>
    public bool SetResults([CanBeNull] List<UserEventFinishResult> eventFinishResult, [CanBeNull] UserEventFinishResult userResult) {
      if (resultsList == null) return false;
      if (eventFinishResult == null || eventFinishResult.Count == 0) return false;
      if (userResult == null) return false;
      
      resultsList?.Clear();
      myResultBox?.Clear();

      if (eventFinishResult[0] == null) return false;
      // The first entry's time is passed to every row, the user's included, as the reference time.
      var firstFinishTime = eventFinishResult[0].Time;
      
      // Shows at most five rows; null entries are skipped, and the flag is true for the row whose
      // FirebaseUid matches the user's.
      foreach (var result in eventFinishResult.Take(5)) {
        if (result == null) continue;

        resultsList?.Add(new RaceCoolDownDialogResultEntry(template.CloneTree(),
                                                           result,
                                                           result.FirebaseUid == userResult.FirebaseUid,
                                                           firstFinishTime).Root);
      }
      // The user's row is added here even when it already appears among the five.
      myResultBox?.Add(new RaceCoolDownDialogResultEntry(template.CloneTree(),
                                                         userResult,
                                                         true,
                                                         firstFinishTime).Root);
      return true;
    }
    
  }
}
