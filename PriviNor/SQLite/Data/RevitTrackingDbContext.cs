/*
 * EF6 context over the tracking database, built from TrackingService.GetConnectionString, exposing
 * the usage-summary and raw-event sets.
 */
using PriviNor.SQLite.Service;
using System.Data.Entity; // EF6 的命名空间

namespace PriviNor.SQLite.Data
{
    public class RevitTrackingDbContext : DbContext
    {
        /// <summary>
        /// Change detection is off, so an entity edited after loading is saved only if its state is
        /// set explicitly, as TrackingService does with EntityState.Modified.
        /// </summary>
        public RevitTrackingDbContext() : base(TrackingService.GetConnectionString())
        {
            // 性能最佳配置：不需要跟踪任何更改
            Configuration.AutoDetectChangesEnabled = false;
            Configuration.ValidateOnSaveEnabled = false;
            Configuration.ProxyCreationEnabled = false; // 禁止动态代理，避免实体变成动态类型
            Configuration.LazyLoadingEnabled = false;   // 不加载关联实体

        }


        public DbSet<UserFeatureUsage> UserFeatureUsages { get; set; }
        public DbSet<UserEventRawLog> UserEventRawLogs { get; set; }

        #region Fluent API 配置联合主键

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The summary table is keyed on the four columns TrackingService matches on, giving
            // one row per user, feature, platform and version.
            modelBuilder.Entity<UserFeatureUsage>()
                .ToTable("UserFeatureUsage")
                .HasKey(t => new { t.UserId, t.FeatureName, t.Platform, t.RevitVersion });

            base.OnModelCreating(modelBuilder);
        }
        #endregion
    }
}
