/*
 * Static helpers that test whether a Unix timestamp falls on the current day, pick random level
 * layout values, and store the user token and sound and music switches in PlayerPrefs.
 */
namespace ValneVio
{
    using UnityEngine;
    using System;
    using GameFramework;
    public static class GameUtility
    {
        public static bool CheckIsToDay(int time)
        {
            // time is in seconds; 10,000,000 ticks per second turns it into DateTime ticks.
            long lTime = Convert.ToInt64(time) * 10000000L;
            // An epoch at 08:00 gives UTC+8 clock time, which is then compared with the device's
            // local date by year, month and day.
            DateTime dt1970 = new DateTime(1970, 1, 1, 8, 0, 0);
            var result = dt1970.Ticks + lTime;
            DateTime dt = new DateTime(result);

            if (dt.Year == DateTime.Now.Year)
            {
                if (dt.Month == DateTime.Now.Month)
                {
                    if (dt.Day == DateTime.Now.Day)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static int[] GetCurrCheckPointRanks()
        {

            int[] ranks = { 4, 6, 8 };

            // Integer Range excludes its upper bound, so rowCount is 4 to 8.
            int rowCount = UnityEngine.Random.Range(4, 9);

            int num = UnityEngine.Random.Range(0, ranks.Length);

            // Returns rowCount, one of 4, 6 or 8, and a fixed 120.
            return new int[] { rowCount, ranks[num], 120 };

        }

        public static void SaveUserToken(string token)
        {
            PlayerPrefs.SetString("KEY_TOKEN", token);
        }

        /// <summary>
        /// 保存音效开关
        /// </summary>
        public static void SaveSoundSwitch(bool soundIsOn, bool musicIsOn)
        {
            if (soundIsOn)
            {
                // Switches are stored as 1 for on and 0 for off.
                PlayerPrefs.SetInt("KEY_SOUND", 1);
            }
            else
            {
                PlayerPrefs.SetInt("KEY_SOUND", 0);
            }

            if (musicIsOn)
            {
                PlayerPrefs.SetInt("KEY_MUSIC", 1);
            }
            else
            {
                PlayerPrefs.SetInt("KEY_MUSIC", 0);
            }
        }

        public static string GetUserToken()
        {
            return PlayerPrefs.GetString("KEY_TOKEN", "");
        }

        public static bool GetSoundSwitch()
        {
            // A missing key defaults to 1, so sound starts on.
            if (PlayerPrefs.GetInt("KEY_SOUND", 1) == 1)
            {
                return true;
            }

            return false;
        }

        public static bool GetMusicSwitch()
        {
            if (PlayerPrefs.GetInt("KEY_MUSIC", 1) == 1)
            {
                return true;
            }

            return false;
        }

    }

}
