/*
 * Brings stamina up to date at launch from the time passed since the last saved quit time.
 * GlobalLogic runs TimeCorrelation once the save files have loaded. It grants one point per whole
 * minute, and through SecondCalculate one more point when the leftover seconds use up the saved
 * countdown. Every grant goes through AddEnergy, which raises the add event and then saves the new
 * total.
 */
using System;
using GameCode.Common;
using GameScript.Global.Logic;
using GameScript.Loading.File;
using GameScript.Main.Data;
using UnityEngine;

namespace GameScript.Global
{
    public static class GlobalFormation
    {
        // 时间修正
        public static void TimeCorrelation()
        {
            // 程序启动时进行时间修正

            var timeNow = DateTime.Now;
            var lastQuitTime = GameData.QuitTime;

            var offsetTime = timeNow.Subtract(lastQuitTime);

            // Each value is the whole elapsed span truncated, not one field of it: 1 h 5 min gives
            // offsetHour 1 and offsetMinute 65.
            var offsetDay = (int) offsetTime.TotalDays;
            var offsetHour = (int) offsetTime.TotalHours;
            var offsetMinute = (int) offsetTime.TotalMinutes;
            var offsetSecond = (int) offsetTime.TotalSeconds;

            // 如果时间流逝达到50分钟，直接加满体力
            if (offsetDay > 0 || offsetHour > 0 || offsetMinute >= 50)
            {
                AddEnergy(GameData.MaxEnergy);
                GameData.SetGetEnergyTime(60);
                return;
            }

            // This is reached only when under 50 minutes passed. A negative span means the clock
            // reads earlier than the saved quit time, and nothing is granted.
            if (offsetDay < 0 || offsetHour < 0 || offsetMinute < 0 || offsetSecond < 0)
            {
                Debug.Log("计算错误");
                return;
            }

            // 如果大于60秒，计算获得体力的分钟数
            if (offsetMinute > 0)
            {
                // Example: 3 min 25 s gives offsetMinute 3, adds 3 points and passes 205 - 180 =
                // 25 seconds to SecondCalculate.
                AddEnergy(offsetMinute);

                // 计算剩余的体力时间
                SecondCalculate(offsetSecond - offsetMinute * 60);
            }
            else
            {
                SecondCalculate(offsetSecond);
            }
        }

        /// <summary>
        /// offsetSecond is 0..59 here. If it reaches the saved seconds left, one point is added.
        /// For example, 20 s left and 50 s passed adds 1 point and stores 30.
        /// </summary>
        private static void SecondCalculate(int offsetSecond)
        {
            var leaveEnergyTime = GameData.GetEnergyTime;

            if (leaveEnergyTime - offsetSecond <= 0)
            {
                AddEnergy(1);
                if (leaveEnergyTime - offsetSecond == 0)
                {
                    GameData.SetGetEnergyTime(60);
                }
                else
                {
                    GameData.SetGetEnergyTime(60 - (offsetSecond - leaveEnergyTime));
                }
            }
            else
            {
                GameData.SetGetEnergyTime(leaveEnergyTime - offsetSecond);
            }
        }

        public static void AddEnergy(int number)
        {
            GameMonoSingleton<GlobalLogic>.Instance.OnAddEnergyNum(number);
            GameMonoSingleton<PlayerEnergyFile>.Instance.Save(GameData.Energy);
        }
    }
}
