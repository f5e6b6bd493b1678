/*
 * Stores the diagnostics settings as JSON under one fixed storage key. Load returns a new default
 * DiagnosticInternalData when nothing is stored. Save rejects null, and RemoveAll deletes the key.
 */
using System;
using System.Runtime.CompilerServices;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Logging.Metrics.Common
{
   public class LogMetricDao : BaseDao, ILogMetricDao
   {
      // ReSharper disable once RedundantOverriddenMember
      public LogMetricDao(IStorageManager storage = null) : base(storage)
      {
      }

      /// <summary>
      /// Every member uses this single key, so only one settings record exists.
      /// </summary>
      private static string GetKey() =>
         StorageManager.CreateKey("log", "diagnostics");

      public override void RemoveAll() => storage.Delete(GetKey());

      public DiagnosticInternalData Load()
      {
         var result = storage.LoadJson<DiagnosticInternalData>(GetKey());
         return result ?? new DiagnosticInternalData();
      }

      public void Save(DiagnosticInternalData data)
      {
         if (data == null)
         {
            throw new ArgumentNullException(nameof(data));
         }

         storage.SaveJson(GetKey(), data);
      }
   }
}
