/*
 * Uses a named Global mutex, visible across sessions, to tell whether another instance already
 * holds the same name; the first caller keeps the mutex until ReleaseMutex is called.
 */
using System;
namespace PriviNor.Utilities;
using System;
using System.Threading;

public class SingleInstanceHelper
{
    private Mutex _mutex;

    // 确保只有一个实例运行
    public bool EnsureSingleInstance(string uniqueName)
    {
        try
        {
            // 创建Mutex
            _mutex = new Mutex(true, @"Global\" + uniqueName, out bool createdNew);

            if (!createdNew)
            {
                // 第二个实例，立即释放资源
                _mutex.Close();
                _mutex = null;
                return false;
            }

            
            return true;
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Mutex创建失败: {ex.Message}");
            return false;
        }
    }

    // 释放Mutex资源
    public void ReleaseMutex()
    {
        try
        {
            if (_mutex != null)
            {
                // A mutex is owned by the thread that created it, so this must run on the thread
                // that called EnsureSingleInstance; otherwise it throws and the message is written
                // to the console.
                _mutex.ReleaseMutex();
                _mutex.Close();
                _mutex = null;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Mutex释放失败: {ex.Message}");
        }
    }
}
