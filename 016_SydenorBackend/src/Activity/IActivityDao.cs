/*
 * Declares storage of ActivityUploadData: load one by local Guid or load all, save, delete by id,
 * and remove everything.
 */
using Sydenor.Backend.Activity.Model.Upload;
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity
{
    public interface IActivityDao
    {
        ActivityUploadData Load(Guid localId);
        void Save(ActivityUploadData activity);
        List<ActivityUploadData> LoadAll();
        void Delete(Guid id);
        void RemoveAll();
    }
}
