using System;
using System.Collections.Generic;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Http.Downloader
{
    /// <summary>
    /// Holds caller-added checks that must all pass before downloaded parts are joined into the
    /// final file.
    /// </summary>
    public class FileDownloaderValidator
    {
        #region Private fields

        private readonly List<Func<IFileDownloader, bool>> validationFuncs;
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        #endregion

        #region Constructor

        public FileDownloaderValidator()
        {
            validationFuncs = new List<Func<IFileDownloader, bool>>();
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Adds validation func which is used for Validate method.
        /// </summary>
        /// <param name="validFunc">Validation Func</param>
        public void AddValidationFunc(Func<IFileDownloader, bool> validFunc)
        {
            validationFuncs.Add(validFunc);
        }

        /// <summary>
        ///     Validates the downloader e.g. file preexist, correct length, correct hash.
        /// </summary>
        /// <returns>True if the downloader is valid, false otherwise.</returns>
        public bool Validate(IFileDownloader downloader)
        {
            // Checks run in the order they were added and stop at the first false; a check that
            // throws counts as a failure and is logged. With no checks added, validation passes.
            foreach (var func in validationFuncs)
                try
                {
                    if (!func.Invoke(downloader))
                        return false;
                }
                catch (Exception e)
                {
                    Log.Error(e, "validation Func error");
                    return false;
                }

            return true;
        }

        #endregion
    }
}
