namespace PriviNor.ModelCache
{
    /// <summary>
    /// 可被 ViewModelCacheManager 缓存的对象，CacheKey 即缓存文件名（不含扩展名）
    /// </summary>
    public interface ICacheable
    {
        string CacheKey { get; }
    }
}
