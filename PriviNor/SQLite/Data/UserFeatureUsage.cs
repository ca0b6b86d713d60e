/*
 * Running total per user and feature: TrackAsync creates a row with UseCount 1 on first use, and
 * afterwards adds one to UseCount and moves LastUsedAt.
 */
using System;

namespace PriviNor.SQLite.Data
{
    public class UserFeatureUsage
    {
        // 联合主键/索引部分
        public long UserId { get; set; }
        public string FeatureName { get; set; }
        public string Platform { get; set; } = "Revit";
        public string RevitVersion { get; set; }

        // 统计累计部分
        public long UseCount { get; set; } = 1;
        public DateTime FirstUsedAt { get; set; } = DateTime.Now;
        public DateTime LastUsedAt { get; set; } = DateTime.Now;

        // 扩展字段
        public string ExtraJson { get; set; }

        // 系统时间
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        /// <summary>
        /// TrackAsync never assigns CreatedAt or UpdatedAt, so a new row keeps its construction
        /// time in both.
        /// </summary>
        public DateTime UpdatedAt { get; set; } = DateTime.Now;
    }
}
