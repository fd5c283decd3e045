/*
 * Measures wall-clock time since construction. isTimeOut subtracts the start ticks from the
 * current ticks and returns true only once strictly more than the given seconds have passed; with
 * 10, exactly 10 seconds still gives false.
 */
using System;
using System.Windows.Threading;

namespace NordeRia.Service
{
    public class TimeOutService
    {
        /// <summary>
        /// Nothing here resets lastTicks, so restarting the clock means assigning it.
        /// </summary>
        public long lastTicks = 0;
        public long elapsedTicks = 0;

        private int TimeoutInterVal = 10; //检测间隔秒数

        public TimeOutService(int interval)
        {
            TimeoutInterVal = interval;
            lastTicks = DateTime.Now.Ticks;

        }

        public bool isTimeOut()
        {

            //Ticks 属性值表示自公历 0001 年 1 月 1 日午夜 12:00:00 以来的以 100 纳秒为间隔的间隔数
            elapsedTicks = DateTime.Now.Ticks - lastTicks;
            System.TimeSpan elapsedSpan = new System.TimeSpan(elapsedTicks);
            var seconds = elapsedSpan.TotalSeconds;
            if (seconds > TimeoutInterVal)
            {
                return true;
            }

            return false;

        }

    }
}
