/*
 * Runs at startup: ends every other running process that has this process's name. Then it sets the
 * logging solution name and initializes logging under the executing assembly's file name.
 */
using RenvaZa;
using RenvaZa.Log;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ExportISOEXE.Utilities
{
    /// <summary>
    /// 程序启动初始化
    /// </summary>
    public class ProgramStartInit
    {
        /// <summary>
        ///  程序启动初始化：结束同名的其他进程，并初始化日志
        /// </summary>
        public static void Init()
        {
            Process currentProcess = Process.GetCurrentProcess();
            foreach (var process in Process.GetProcessesByName(currentProcess.ProcessName))
            {
                try
                {
                    // Skips itself and already exited processes. The exception is caught per
                    // process, so if one exits or cannot be killed between the check and Kill, the
                    // rest are still handled.
                    if (!process.HasExited && process.Id != currentProcess.Id)
                    {
                        process.Kill();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error($"杀死进程失败！",ex);
                }
            }

            // 初始化日志参数
            Config.SolutionName = "GALLALORSystem";
            LogHelper.Initialize(Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location));
        }
    }
}
