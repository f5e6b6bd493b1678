/*
 * Holds a tutorial's ordered steps and a flag marking it as the last tutorial.
 */
using System.Collections.Generic;

namespace Sydenor.UI.Tutorial.NewUserTutorial
{
    public class NewUserTutorialViewModel
    {
        public bool IsLast { get; set; }
        
        public List<NewUserTutorialStepViewModel> Steps { get; set; }
    }
}
