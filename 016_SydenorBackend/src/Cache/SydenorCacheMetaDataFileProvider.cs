/*
 * A file-backed metadata provider that, when asked to save, writes its whole current item list
 * through the base helper. The parameterless constructor starts with an empty source and no items.
 */
using System.Collections.Generic;
using Sydenor.Backend.Cache.Provider;

namespace Sydenor.Backend.Cache
{
    public class SydenorCacheMetaDataFileProvider : BaseSydenorCacheMedaDataFileProvider
    {
        public SydenorCacheMetaDataFileProvider() : this(string.Empty, new List<ISydenorCacheItem>())
        {
        }

        public SydenorCacheMetaDataFileProvider(string source, List<ISydenorCacheItem> initItems) : base(source, initItems)
        {
        }
        
        protected override void SaveOrUpdateFile()
        {
            SaveOrUpdateFileInternal(Items);
        }
    }
}
