/*
 * Identifies the user at this machine once per process. Initialize reads the host's network info
 * on a background task, queries the user_info table by MAC address, and copies the matching row
 * into static properties used for roles and tracking. Callers read these properties without
 * waiting, so they must allow for the lookup not having finished yet. Id is null until a lookup
 * assigns it, -1 when no row was found, and a real user id otherwise; IsValid is true only in the
 * last case.
 */
using PriviNor.SQLite.Data;
using RenvaZa.Log;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace PriviNor.SQLite.Service
{
    /// <summary>
    /// 全局当前用户单例，程序启动时预加载
    /// </summary>
    public static class CurrentUser
    {
        // 用户基础信息
        public static int? Id { get; private set; }
        public static string UserName { get; private set; }
        public static string Email { get; private set; }
        /// <summary>
        /// Set right after the task is started, not when it ends, so a second Initialize call
        /// returns at once while the first lookup may still be running.
        /// </summary>
        public static bool _initialized = false;
        // 角色标识（从数据库取出用于权限控制）
        public static bool IsDesigner { get; private set; }      // 是否制图
        public static bool IsProofreader { get; private set; }   // 是否校对
        public static bool IsReviewer { get; private set; }      // 是否审核
        public static bool IsApprover { get; private set; }      // 是否审定
        public static string Major { get; private set; }         // 专业
        public static string RevitUserName { get; private set; }   // Revit 用户名（如果需要）
        public static ComputerNetworkInfo ComputerNI { get; private set; }

        public static void Initialize()
        {
            if (_initialized) return;
            Task.Run(() =>
            {
                Stopwatch sw = Stopwatch.StartNew();

                try
                {
                    // GetRealNetworkInfo returns an object on every path, so the lookup runs even
                    // when MacAddress holds placeholder or error text instead of an address.
                    ComputerNI = RealMacAddressHelper.GetRealNetworkInfo();
                    if (ComputerNI != null)
                    {
                        // The MAC arrives colon-separated and upper-case, such as
                        // 00:1A:2B:3C:4D:5E, so user_info.MacAddress must be stored in that form
                        // to match.
                        var userInfo = QueryUserByMac(ComputerNI.MacAddress);
                        if (userInfo != null)
                        {
                            Id = userInfo.UserId;
                            UserName = userInfo.UserName;
                            Email = userInfo.Email;
                            IsDesigner = userInfo.IsDesigner;
                            IsProofreader = userInfo.IsProofreader;
                            IsReviewer = userInfo.IsReviewer;
                            IsApprover = userInfo.IsApprover;
                            Major = userInfo.Major;
                            RevitUserName = userInfo.RevitUserName;
                        }
                        else
                        {
                            // A failed query also arrives here as null, so a database error and an
                            // unknown MAC both end with Id set to -1.
                            Id = -1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error($"[埋点预热] 失败: {ex.Message}");
                }
                finally
                {
                    sw.Stop();
                    LogHelper.Info($"[埋点预热] 完成，耗时 {sw.ElapsedMilliseconds}ms");
                }
            });
            _initialized = true;
        }

        /// <summary>
        /// 根据 MAC 查询 user_info 表，返回所有相关字段
        /// </summary>
        private static UserRecord QueryUserByMac(string mac)
        {
            try
            {
                // The query runs on the tracking context's connection. EF maps each selected
                // column to the UserRecord property of the same name, and FirstOrDefault takes the
                // first matching row, or null if there is none.
                using (var ctx = new RevitTrackingDbContext())
                {
                    // 使用原生 SQL 查询返回 UserRecord 对象
                    return ctx.Database.SqlQuery<UserRecord>(
                        @"
            SELECT UserId, UserName, Email, 
                   IsDesigner, IsProofreader, IsReviewer, IsApprover,
                   Major, RevitUserName
            FROM dbo.user_info 
            WHERE MacAddress = @MacAddress",
                        new System.Data.SqlClient.SqlParameter("@MacAddress", (object)mac ?? System.DBNull.Value))
                        .FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// 当前用户对应的用户记录（包含所有角色字段）
        /// </summary>
        private sealed class UserRecord
        {
            public int UserId { get; set; }
            public string UserName { get; set; }
            public string Email { get; set; }
            public bool IsDesigner { get; set; }
            public bool IsProofreader { get; set; }
            public bool IsReviewer { get; set; }
            public bool IsApprover { get; set; }
            public string Major { get; set; }
            public string RevitUserName { get; set; }
        }

        /// <summary>
        /// 当前是否已识别到有效用户
        /// </summary>
        public static bool IsValid => Id.HasValue && Id.Value != -1;
    }
}
