using System;

namespace PriviNor.ModelCache
{
    /// <summary>
    /// 标记可缓存属性的特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CachePropertyAttribute : Attribute { }
}
