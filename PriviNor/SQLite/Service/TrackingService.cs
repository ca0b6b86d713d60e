/*
 * Records feature usage in the tracking database without blocking the caller. Track hands its
 * arguments to TrackAsync on the thread pool. TrackAsync normalizes them, appends a
 * UserEventRawLog row, and adds to or creates the matching UserFeatureUsage total, saving both in
 * one SaveChangesAsync call. The user id comes from CurrentUser, so events recorded before its
 * lookup completes are stored under 0.
 */
using PriviNor.SQLite.Data;
using RenvaZa.Log;
using System;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime;
using System.Security.Principal;
using System.Threading.Tasks;

namespace PriviNor.SQLite.Service
{
    public static class TrackingService
    {
        // Empty, so the connection, with its account, comes from the settings file and is not
        // built into the assembly.
        public static readonly string ConnStr = "";
        /// <summary>
        /// When ConnStr is null or empty, this reads the ProofreadSql entry from the config file
        /// beside this assembly, whose name is the assembly path plus .config. If that entry is
        /// absent, the indexer yields null and reading ConnectionString throws for whoever built
        /// the context.
        /// </summary>
        internal static string GetConnectionString()
        {
            if (string.IsNullOrEmpty(ConnStr))
            {
                return ConfigurationManager.OpenMappedExeConfiguration(
                    new ExeConfigurationFileMap
                    {
                        ExeConfigFilename = Assembly.GetExecutingAssembly().Location + ".config"
                    },
                    ConfigurationUserLevel.None)
                    .ConnectionStrings.ConnectionStrings["ProofreadSql"]
                    .ConnectionString;
            }
            else
            {
                return ConnStr;
            }
                
        }

        #region 异步 Track
        /// <summary>
        /// 异步埋点，不阻塞 UI
        /// </summary>
        public static void Track(string featureName,string platform = "Revit",string revitVersion = null,string eventType = "Click",
            string buttonOrPath = null,Guid? projectGuid = null,string projectName = null,int? durationMs = null,
            bool? isSuccess = null,string extraJson = null,
            string ipAddress = null,string hostName = null)
        {
            // The task is discarded, so callers get no result or completion signal, and any
            // failure is only logged inside TrackAsync.
            _ = Task.Run(() => TrackAsync(featureName, platform, revitVersion, eventType, buttonOrPath,projectGuid, projectName, durationMs, isSuccess, extraJson, ipAddress, hostName));
        }
        #endregion

        #region 真正执行异步埋点

        /// <summary>
        /// 真正执行埋点
        /// </summary>
        private static async Task TrackAsync(string featureName, string platform,string revitVersion,string eventType, string buttonOrPath,
            Guid? projectGuid, string projectName, int? durationMs,bool? isSuccess, string extraJson,
            string ipAddress, string hostName)
        {
            // An empty name becomes UnknownFeature, a null platform becomes Revit and a null
            // version becomes an empty string, so the lookup below compares non-null values.
            if (string.IsNullOrEmpty(featureName))
                featureName = "UnknownFeature";

            string feat = featureName;
            string plat = platform ?? "Revit";
            string revVer = revitVersion ?? string.Empty;
            // A null Id, meaning the lookup is still pending, gives 0; an Id of -1, meaning no
            // user was found, is stored as -1.
            long userId = CurrentUser.Id.HasValue ? CurrentUser.Id.Value : 0;

            try
            {
                using (var ctx = new RevitTrackingDbContext())
                {
                    var raw = new UserEventRawLog
                    {
                        UserId = userId,
                        FeatureName = feat,
                        Platform = plat,
                        RevitVersion = revVer,
                        EventType = eventType,
                        ButtonOrPath = buttonOrPath,
                        ProjectGuid = projectGuid,
                        ProjectName = projectName,
                        DurationMs = durationMs,
                        IsSuccess = isSuccess,
                        ExtraJson = extraJson,
                        Timestamp = DateTime.Now
                        ,IPAddress = ipAddress
                        ,HostName = hostName
                    };
                    // The raw row is added before the lookup, but nothing is written until
                    // SaveChangesAsync. The version test also treats a stored null as equal to an
                    // empty version.
                    ctx.UserEventRawLogs.Add(raw);

                    // 先查后插
                    var usage = ctx.UserFeatureUsages
                        .Where(u => u.UserId == userId &&
                                    u.FeatureName == feat &&
                                    u.Platform == plat &&
                                    (u.RevitVersion == revVer || (u.RevitVersion == null && revVer == "")))
                        .FirstOrDefault();

                    // Example: the first Track("Export") call for a user inserts a row with
                    // UseCount 1; the second finds that row and writes UseCount 2, and two raw
                    // rows then exist.
                    if (usage != null)
                    {
                        usage.UseCount += 1;
                        usage.LastUsedAt = DateTime.Now;
                        // The context has change detection off, so without this line the UseCount
                        // and LastUsedAt edits would not be saved.
                        ctx.Entry(usage).State = System.Data.Entity.EntityState.Modified;
                    }
                    else
                    {
                        var newUsage = new UserFeatureUsage
                        {
                            UserId = userId,
                            FeatureName = feat,
                            Platform = plat,
                            RevitVersion = revVer,
                            UseCount = 1,
                            FirstUsedAt = DateTime.Now,
                            LastUsedAt = DateTime.Now
                        };
                        ctx.UserFeatureUsages.Add(newUsage);
                    }

                    await ctx.SaveChangesAsync().ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Failures, including a missing connection string, are logged at info level and
                // the event is dropped.
                LogHelper.Info($"[埋点] 写入失败: {ex.Message}");
            }
        }

        #endregion

    }
}
