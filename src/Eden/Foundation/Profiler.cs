/*
 * Times one block at a time using two static fields. Begin records the name and the current time;
 * End returns, and optionally logs, the elapsed time. A second Begin before End overwrites the
 * first block.
 */
using System;
using UnityEngine;

namespace syvelin {
    public static class Profiler {
        private static DateTime    m_dateTime;
        private static string      m_strBlockName;

        public static void         Begin(string strBlock, bool bLog = true) {
            m_strBlockName   = strBlock;
            m_dateTime       = System.DateTime.Now;

            if (bLog) {
                Console.WriteLine("[Profile][" + m_strBlockName + "]");
            }
        }

        public static string       End(bool bLog = true) {
            TimeSpan _elapsed = System.DateTime.Now - m_dateTime;
            // Shows only minutes, seconds and milliseconds, unpadded. For example, 1 min 2.005 s
            // gives name : 1:2:5, and hours are dropped.
            string   _s       = m_strBlockName + " : " + _elapsed.Minutes + ":" + _elapsed.Seconds + ":" + _elapsed.Milliseconds;

            if (bLog) {
                Console.WriteLine("[Profile][" + _s + "]");
            }
            return _s;
        }
    }
}
