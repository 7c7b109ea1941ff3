/*
 * Static get and set helpers over the process-wide ASP.NET HttpRuntime cache, which every request
 * in the application shares.
 */
namespace CommonFunc
{
    public class DataCache
    {
        //取得缓存
        public static object GetCache(string CacheKey)
        {
            System.Web.Caching.Cache objCache = System.Web.HttpRuntime.Cache;
            return objCache[CacheKey];
        }

        //设置缓存
        public static void SetCache(string CacheKey, object objObject)
        {
            System.Web.Caching.Cache objCache = System.Web.HttpRuntime.Cache;
            // Insert overwrites any entry with the same key.
            objCache.Insert(CacheKey, objObject);
        }
    }
}
