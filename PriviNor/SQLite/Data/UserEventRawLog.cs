/*
 * One row per tracked event, appended by TrackingService.TrackAsync and never updated there; Id is
 * the key under EF6 naming conventions.
 */
using System;
namespace PriviNor.SQLite.Data
{
    /// <summary>
    /// 底层流水表
    /// </summary>
    public class UserEventRawLog
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public string FeatureName { get; set; }
        public string Platform { get; set; } = "Revit";
        public string RevitVersion { get; set; }
        public string EventType { get; set; }
        public string ButtonOrPath { get; set; }
        public Guid? ProjectGuid { get; set; }
        public string ProjectName { get; set; }
        public int? DurationMs { get; set; }
        public bool? IsSuccess { get; set; }
        public string ExtraJson { get; set; }
        /// <summary>
        /// The initializers give Platform and Timestamp a value for any creator; TrackAsync sets
        /// both explicitly, with Timestamp in local time.
        /// </summary>
        public DateTime Timestamp { get; set; } = DateTime.Now;

        //埋点信息
        public string IPAddress { get; set; }  // IP地址
        public string HostName { get; set; }      // 计算机主机名
    }
}
