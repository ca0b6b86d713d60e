/*
 * Sets up log4net loggers that each write to their own file, named by date, under the application
 * data folder. The static Debug to Fatal methods pick a logger from the assembly that called them.
 * A logger named after that assembly's file is used only once Initialize has been called with that
 * name; otherwise the shared "Default" logger is initialised on first use and used instead. The
 * set of initialised names is the only shared state, and it is guarded by one lock. Each first
 * initialisation of a name also deletes old logs.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Filter;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace RenvaZa.Log
{
    public class LogHelper
    {
        /// <summary>
        /// Files whose date, or last write time, is older than now minus this many days are
        /// deleted.
        /// </summary>
        private const int DAYS_TO_RETAIN_LOGS = 7;
        /// <summary>
        /// Names of the loggers already set up, so each name gets one appender and one cleanup per
        /// process.
        /// </summary>
        private static readonly HashSet<string> _initializedProjects = new HashSet<string>();
        private static readonly object _lockObject = new object();

        // 静态初始化方法
        public static void Initialize(string projectName = null)
        {
            // A null or empty project name maps to the "Default" logger, which writes into the
            // base log directory itself.
            string effectiveLogLoggerName = string.IsNullOrEmpty(projectName) ? "Default" : projectName;

            lock (_lockObject)
            {
                if (_initializedProjects.Contains(effectiveLogLoggerName))
                {
                    return;
                }

                // The repository belongs to the assembly that called Initialize.
                Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository(Assembly.GetCallingAssembly());

                // 确定基础日志目录
                string baseLogDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Config.SolutionName, "Log");
                // Named projects log into their own subfolder under the base directory.
                string projectLogDirectory = string.IsNullOrEmpty(projectName) ? baseLogDirectory : Path.Combine(baseLogDirectory, projectName);
                Directory.CreateDirectory(projectLogDirectory); // 确保项目日志目录存在

                // 清理旧日志（主目录和项目目录）
                try
                {
                    // The base directory is cleaned on every first initialisation, whichever name
                    // triggers it. Cleanup errors are only printed, and setup continues.
                    CleanOldLogs(baseLogDirectory); // 清理主日志目录

                    if (!string.IsNullOrEmpty(projectName) && projectLogDirectory != baseLogDirectory)
                    {
                        CleanOldLogs(projectLogDirectory); // 清理项目特定的日志目录
                    }
                }
                catch (Exception ex)
                {
                    // 使用System.Console输出，因为此时日志系统可能尚未完全可用
                    System.Console.Error.WriteLine($"LogHelper: 日志清理过程中出错：{ex.Message}");
                }

                // 为每天创建日志文件名，基于日期
                string logFileName = $"{DateTime.Now:yyyy-MM-dd}.log";
                // The date is fixed here, so the file keeps that name for as long as the process
                // runs, even past midnight.
                string logFile = Path.Combine(projectLogDirectory, logFileName);

                // 创建滚动文件Appender，配置为按大小滚动
                RollingFileAppender appender = new RollingFileAppender();
                appender.Layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
                appender.AppendToFile = true;
                appender.File = logFile;
                // Size rolling starts a new backup at 10MB and keeps up to 10 backups.
                appender.RollingStyle = RollingFileAppender.RollingMode.Size;
                appender.MaxSizeRollBackups = 10; // 当达到大小滚动时，保留10个备份文件
                appender.MaximumFileSize = "10MB";
                appender.StaticLogFileName = false; // 文件名包含日期，不需要静态名称

                // 仅允许包含项目名称的日志事件由此appender处理
                appender.AddFilter(new LoggerMatchFilter { LoggerToMatch = effectiveLogLoggerName, AcceptOnMatch = true });
                // Filters are applied in order: events accepted by the name match are written, and
                // every other event is denied by this filter.
                appender.AddFilter(new DenyAllFilter()); // 拒绝其他所有日志事件

                // In log4net, appender settings take effect only after ActivateOptions, so this
                // must follow all the property assignments.
                appender.ActivateOptions();

                // 为项目创建独立的logger并附加appender
                Logger projectLogger = (Logger)LogManager.GetLogger(effectiveLogLoggerName).Logger;
                // With additivity off, events from this logger are not also written by appenders
                // on the root logger.
                projectLogger.Additivity = false; // 阻止传播到根logger，以避免重复日志
                projectLogger.AddAppender(appender);
                projectLogger.Level = log4net.Core.Level.Debug; // 设置默认日志级别为Debug

                // 标记hierarchy为已配置，这样调用LogManager.GetLogger时就不会自动配置默认logger
                hierarchy.Configured = true;

                // The name is recorded last, so if an earlier step throws, such as creating the
                // directory, the next call tries the whole setup again.
                _initializedProjects.Add(effectiveLogLoggerName);
            }
        }

        // 清理指定目录下的旧日志文件
        private static void CleanOldLogs(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
            {
                return;
            }

            // The cutoff keeps the current time of day. At 09:00 on some day, the cutoff is 09:00
            // seven days earlier; a file dated seven days back parses to midnight, falls before
            // the cutoff and is deleted, while a file dated six days back is kept.
            DateTime sevenDaysAgo = DateTime.Now.AddDays(-DAYS_TO_RETAIN_LOGS);
            // "*.log*" also finds the size-rolled backups such as 2024-01-01.log.1, which are
            // judged by their last write time.
            List<string> logFiles = Directory.GetFiles(directoryPath, "*.log*", SearchOption.TopDirectoryOnly)
                .Where(file =>
                {
                    try
                    {
                        // For "yyyy-MM-dd.log", removing the extension leaves the bare date. For a
                        // name of the form "yyyy-MM-dd-3.log", the four hyphen-separated parts
                        // trigger the branch below, which strips "-3".
                        string dateString = Path.GetFileNameWithoutExtension(file);
                        string[] parts = dateString.Split('-');
                        if (parts.Length == 4) // 假设可能格式为yyyy-MM-dd-Index
                        {
                            int lastHyphenIndex = dateString.LastIndexOf('-');
                            if (lastHyphenIndex > 0 && dateString.Length > lastHyphenIndex + 1 && char.IsDigit(dateString[lastHyphenIndex + 1]))
                            {
                                if (int.TryParse(dateString.Substring(lastHyphenIndex + 1), out _))
                                {
                                    dateString = dateString.Substring(0, lastHyphenIndex); // 去除后缀，恢复标准日期格式
                                }
                            }
                        }

                        // The parse is exact and culture-invariant, so any other name shape falls
                        // back to the file's last write time.
                        if (DateTime.TryParseExact(dateString, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime fileDate))
                        {
                            return fileDate < sevenDaysAgo;
                        }
                        else
                        {
                            // 如果文件名没有日期格式，则基于文件的最后写入时间判断
                            return File.GetLastWriteTime(file) < sevenDaysAgo;
                        }
                    }
                    catch (Exception ex)
                    {
                        // 使用System.Console输出
                        System.Console.Error.WriteLine($"LogHelper: Failed to process file '{file}' for cleanup: {ex.Message}");
                        // A file that cannot be checked is kept.
                        return false;
                    }
                })
                .ToList();

            foreach (string file in logFiles)
            {
                try
                {
                    File.Delete(file);
                    // 使用System.Console输出
                    System.Console.WriteLine($"LogHelper: Deleted old log file: {file}");
                }
                catch (Exception ex)
                {
                    // 使用System.Console输出
                    System.Console.Error.WriteLine($"LogHelper: Could not delete old log file '{file}': {ex.Message}");
                }
            }
        }

        /// <summary>
        /// A null assembly, or one whose name was never initialised, falls back to "Default" and
        /// initialises it if needed.
        /// </summary>
        private static ILog GetLogger(Assembly callingAssembly)
        {
            if (callingAssembly == null)
            {
                Initialize(); // 使用默认logger
                return LogManager.GetLogger("Default");
            }
            // The logger name is the assembly's file name without extension, so an assembly at
            // "Foo.dll" uses "Foo" only after Initialize("Foo") has run.
            string loggerName = System.IO.Path.GetFileNameWithoutExtension(callingAssembly.Location);
            bool initialized;
            lock (_lockObject)
            {
                // The lock matches the one in Initialize, so the set is never read while another
                // thread is adding to it.
                initialized = _initializedProjects.Contains(loggerName);
            }
            if (!initialized)
            {
                Initialize(); // 初始化默认logger
                return LogManager.GetLogger("Default");
            }

            return LogManager.GetLogger(loggerName);
        }

        // 提供直接的方法来记录不同级别的日志
        public static void Debug(string message, Exception exception = null)
        {
            // Every level method resolves its logger on each call: it walks the stack to find the
            // caller's assembly, then looks up the logger.
            ILog logger = GetLogger(GetCallingAssembly());
            if (exception != null)
            {
                logger.Debug(message, exception);
            }
            else
            {
                logger.Debug(message);
            }
        }

        public static void Info(string message, Exception exception = null)
        {
            ILog logger = GetLogger(GetCallingAssembly());
            if (exception != null)
            {
                logger.Info(message, exception);
            }
            else
            {
                logger.Info(message);
            }
        }

        /// <summary>
        /// The walk starts at this method and returns the first frame whose assembly is neither the
        /// one containing LogHelper nor one whose full name starts with "System." or "Microsoft.".
        /// Null, when every frame is excluded, leads GetLogger to the "Default" logger.
        /// </summary>
        private static Assembly GetCallingAssembly()
        {
            StackTrace stackTrace = new StackTrace();
            StackFrame[] stackFrames = stackTrace.GetFrames();

            // 从堆栈帧中寻找第一个非LogHelper、非系统（System./Microsoft.）程序集
            foreach (StackFrame frame in stackFrames)
            {
                // Frames whose method has no declaring type give a null assembly and are skipped.
                Assembly assembly = frame.GetMethod().DeclaringType?.Assembly;
                if (assembly != null && assembly != Assembly.GetExecutingAssembly() &&
                    !assembly.FullName.StartsWith("System.") &&
                    !assembly.FullName.StartsWith("Microsoft."))
                {
                    return assembly;
                }
            }

            return null; // 未找到符合条件的程序集
        }

        public static void Warn(string message, Exception exception = null)
        {
            ILog logger = GetLogger(GetCallingAssembly());
            if (exception != null)
            {
                logger.Warn(message, exception);
            }
            else
            {
                logger.Warn(message);
            }
        }

        public static void Error(string message, Exception exception = null)
        {
            ILog logger = GetLogger(GetCallingAssembly());
            if (exception != null)
            {
                logger.Error(message, exception);
            }
            else
            {
                logger.Error(message);
            }
        }

        public static void Fatal(string message, Exception exception = null)
        {
            ILog logger = GetLogger(GetCallingAssembly());
            if (exception != null)
            {
                logger.Fatal(message, exception);
            }
            else
            {
                logger.Fatal(message);
            }
        }

        // 保留以兼容可能使用此方法的现有代码
        public static void WirteLog(string rvtPath, string message, string fileName = "")
        {
            try
            {
                // Writes the message at info level through the same caller-based routing, and any
                // exception is swallowed so logging never fails the caller.
                ILog logger = GetLogger(GetCallingAssembly());
                logger.Info(message);
            }
            catch
            {
                // 忽略异常
            }
        }
    }
}
