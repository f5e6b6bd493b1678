/*
 * Checks that the Windows single-instance guard refuses a second start while the first holds it
 * and allows a start again after stopping.
 */
using System.IO;
using Sydenor.Backend.PlatformSpecific.Windows;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.Backend.Platform
{
    [Collection("EngineLoop")]
    public class AppSingletonTests
    {
        [Fact]
        public void ASecondStartIsRefusedUntilTheFirstStops()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            try
            {
                Assert.True(WindowsAppSingleton.StartAsSingletonApp());
                Assert.False(WindowsAppSingleton.StartAsSingletonApp());
            }
            finally
            {
                // Released in finally so a failed assert does not leave the guard held for later
                // tests.
                WindowsAppSingleton.StopAsSingletonApp();
            }

            Assert.True(WindowsAppSingleton.StartAsSingletonApp());
            WindowsAppSingleton.StopAsSingletonApp();
        }
    }
}
