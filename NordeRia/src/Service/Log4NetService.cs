/*
 * Routes unhandled exceptions from the app domain and the WPF dispatcher, operator actions and
 * free-text notes to log4net loggers whose names are read from appSettings. Each entry point looks
 * up its own key (LogType, NotesType, NotesToFile) and does nothing when that key is missing or
 * blank, so each kind of logging can be switched off in configuration.
 */
using NordeRia.Entity;
using log4net;
using log4net.Config;
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Threading;

namespace NordeRia.Service
{
    class Log4NetService
    {
        public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Objects that are not Exceptions, which the runtime can report, are ignored and not
            // logged.
            if (e.ExceptionObject is Exception)
                HandleException((Exception)e.ExceptionObject);
        }

        /// <summary>
        /// 绑定异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                HandleException(e.Exception);
                // Marking the exception handled keeps the dispatcher running; it is set only after
                // logging succeeds, so if logging throws the original exception stays unhandled
                // and the logging failure is logged instead.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public static void HandleException(Exception ex)
        {
            // The configured value is the logger name; with no LogType setting nothing is logged.
            var logtype = ConfigurationManager.AppSettings["LogType"];
            if (!string.IsNullOrWhiteSpace(logtype))
            {
                ILog log = LogManager.GetLogger(logtype);
                log.Error(ex.Message,ex);
            }
        }

        /// <summary>
        /// 操作记录
        /// </summary>
        /// <param name="operateType"></param>
        /// <param name="describe"></param>
        public static void Operate_Log(string operateType, string describe)
        {
            var logtype = ConfigurationManager.AppSettings["NotesType"];
            if (!string.IsNullOrWhiteSpace(logtype))
            {
                ILog log = LogManager.GetLogger(ConfigurationManager.AppSettings["NotesType"]);
                // The record's fields travel in log4net's per-thread MDC rather than in the
                // message, which is empty, so an appender layout must read these keys to show
                // them; the values stay set on the thread until the next call overwrites them.
                log4net.MDC.Set("OperateType", operateType);
                log4net.MDC.Set("Describe", describe);
                log4net.MDC.Set("Userid", BaseService.GetLoginUserId());
                log4net.MDC.Set("OperateTime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                log.Info("");
            }
        }

        /// <summary>
        /// 写入日志文件
        /// </summary>
        /// <param name="message"></param>
        public static void NotesToFile(string message)
        {
            var logtype= ConfigurationManager.AppSettings["NotesToFile"];
            if (!string.IsNullOrWhiteSpace(logtype))
            {
                ILog log = LogManager.GetLogger(logtype);
                // Written at Debug level, so it appears only if the named logger is configured to
                // pass Debug messages.
                log.Debug(message);
            }
        }
    }
}
