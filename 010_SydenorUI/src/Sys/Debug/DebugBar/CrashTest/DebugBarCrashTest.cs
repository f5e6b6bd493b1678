using System;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

namespace Sydenor.UI.Sys.Debug.DebugBar.CrashTest
{
    /// <summary>
    /// Crash test toolbox for QA and developers.
    /// </summary>
    public class DebugBarCrashTest : UitkTemplateScript
    {
        /// <summary>
        /// Left unassigned on purpose so NullReference can throw.
        /// </summary>
        static readonly GameObject NeverAssigned;

        public DebugBarCrashTest(VisualElement root) : base(root)
        {
            // Closing removes the whole panel from the hierarchy.
            root.AssertQ<Button>("CloseButton").clicked += root.RemoveFromHierarchy;


            var content = root.AssertQ("Content");
            var errorsContainer = content.AssertQ("Errors");
            var crashesContainer = content.AssertQ("Crashes");

            // Errors
            errorsContainer.AssertQ<Button>("LogExceptionButton").clicked += LogException;
            // These buttons throw managed exceptions in click handlers; the process keeps running.
            errorsContainer.AssertQ<Button>("NullReferenceButton").clicked += NullReference;
            errorsContainer.AssertQ<Button>("OutOfRangeButton").clicked += OutOfRange;

            // Crashes
            crashesContainer.AssertQ<Button>("ForceCrashButton").clicked += ForceCrash;
            // These buttons end the process through Unity's forced crash.
            crashesContainer.AssertQ<Button>("ForceCrashAccessViolationButton").clicked += ForceCrashAccessViolation;
            crashesContainer.AssertQ<Button>("QuitAppButton").clicked += QuitApp;
        }

        /// <summary>
        /// Immediately terminates the application process.
        /// </summary>
        public static void QuitApp()
        {
            // Application.Quit can be ignored on some platforms, such as in the Editor.
            Application.Quit();
        }

        /// <summary>
        /// Logs a simulated exception to Unity Console (triggers error report).
        /// </summary>
        public static void LogException()
        {
            UnityEngine.Debug.LogException(new System.Exception("Test Exception"));
        }

        /// <summary>
        /// Forces an immediate hard process crash in main thread.
        /// </summary>
        public static void ForceCrash()
        {
            UnityEngine.Diagnostics.Utils.ForceCrash(ForcedCrashCategory.FatalError);
        }

        /// <summary>
        /// Forces an immediate hard process crash caused by invalid memory acccess.
        /// </summary>
        public static void ForceCrashAccessViolation()
        {
            UnityEngine.Diagnostics.Utils.ForceCrash(ForcedCrashCategory.AccessViolation);
        }

        /// <summary>
        /// Attempts to read an array element at an out-of-bounds index.
        /// </summary>
        public static void OutOfRange()
        {
            int[] arr = new int[1];
            // Index 2 on a one-element array always throws IndexOutOfRangeException.
            int outOfBoundsIndex = arr.Length + 1;
            UnityEngine.Debug.Log(arr[outOfBoundsIndex]);
        }

        /// <summary>
        /// Attempts to access a string or component on an uninitialized GameObject reference.
        /// </summary>
        public static void NullReference()
        {
            // Reading .name on a null reference throws NullReferenceException.
            UnityEngine.Debug.Log(NeverAssigned.name);
        }
    }
}
