using System;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// Key made of one enum value; it is serialized by the value's name.
    /// </summary>
    public sealed class SydenorCacheEnumKey<TEnum> : BaseSydenorCacheKey where TEnum : struct, Enum
    {
        public SydenorCacheEnumKey()
        {
        }

        public SydenorCacheEnumKey(TEnum value)
        {
            Init(value.ToString());
        }

        public TEnum EnumKey { get; private set; }

        public override string Key { get; protected set; }

        public override void Init(string serializationData)
        {
            base.Init(serializationData);
            EnumKey = (TEnum)Enum.Parse(typeof(TEnum), serializationData);
            Key = serializationData;
        }
    }
}
