namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// Key made of one text; the text is both the key and its serialization.
    /// </summary>
    public sealed class SydenorCacheStringKey : BaseSydenorCacheKey
    {
        public SydenorCacheStringKey()
        {
        }

        public SydenorCacheStringKey(string key)
        {
            Init(key);
        }

        public override string Key { get; protected set; }

        public override void Init(string serializationData)
        {
            base.Init(serializationData);
            Key = serializationData;
        }
    }
}
