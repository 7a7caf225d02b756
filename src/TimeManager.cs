/*
 * Returns the whole number of days since the persisted LastQuitTime, in ticks, up to now. It
 * returns 0 when no quit time is stored or the stored time is not earlier than now.
 */
using UnityEngine;
using UnityEngine.UI;



using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro;
using System;

public static class TimeManager
{
    public static int GetLeaveDay()
    {

        if (UserData.Instance.GetService().LastQuitTime > 0)
        {
            
            if (UserData.Instance.GetService().LastQuitTime < System.DateTime.Now.Ticks)
            {
                TimeSpan then = new System.TimeSpan(UserData.Instance.GetService().LastQuitTime);
                TimeSpan now = new System.TimeSpan(System.DateTime.Now.Ticks);

                // Days truncates the difference: a gap of 36 hours returns 1.
                return now.Subtract(then).Duration().Days;
                
            }
            
        }
        return 0;

    }
}
