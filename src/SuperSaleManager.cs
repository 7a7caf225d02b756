/*
 * Runs a repeating timed sale that alternates between an active window of
 * SuperSaleConfig.SuperSaleTime seconds and a cooldown of SuperSaleCDTime seconds. The state is
 * three persisted values on the user service: SaleStartTimeStamp, SaleCDStartTimeStamp and
 * SuperSaleType. A zero timestamp means that phase is not running. UpdateSuperSale advances this
 * state each time it is called, and IsShowSuperSale reads it.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

public class SuperSaleManager
{
    public static int GetSaleType()
    {
        // The sale type is 0 until FreshManSalePurchased is set. After that it is 1, 2 or 3,
        // because UnityEngine.Random.Range with int arguments excludes the maximum.
        if (UserData.Instance.GetService().FreshManSalePurchased==false)
        {
            return 0;
        }

        return Random.Range(1, 4);
    }

    public static bool IsShowSuperSale()
    {
        long start = UserData.Instance.GetService().SaleStartTimeStamp;
        // Ticks are 100-nanosecond units, so dividing by 10,000,000 gives whole seconds:
        // 18,000,000,000 elapsed ticks is 1800 seconds.
        return start != 0 && (System.DateTime.Now.Ticks - start) / 10000000 < SuperSaleConfig.SuperSaleTime;
    }

    public static void UpdateSuperSale()
    {
        // A nonzero cooldown stamp means the cooldown is running. The empty branch keeps waiting,
        // and once the cooldown has run its full length a new sale starts and the cooldown stamp
        // is cleared.
        if (UserData.Instance.GetService().SaleCDStartTimeStamp != 0)
        {
            System.DateTime now = System.DateTime.Now;
            int secondsPassed = (int)((now.Ticks - UserData.Instance.GetService().SaleCDStartTimeStamp) / 10000000);
            if (secondsPassed < SuperSaleConfig.SuperSaleCDTime)
            {

            }
            else
            {
                UserData.Instance.GetService().SaleStartTimeStamp = System.DateTime.Now.Ticks;
                UserData.Instance.GetService().SuperSaleType = GetSaleType();
                UserData.Instance.GetService().SaleCDStartTimeStamp = 0;
                Debug.Log("start super sale, type" + UserData.Instance.GetService().SuperSaleType);
            }
        }
        else
        {
            // No sale stamp and no cooldown stamp, as on first use, starts a sale at once.
            if (UserData.Instance.GetService().SaleStartTimeStamp == 0)
            {
                UserData.Instance.GetService().SaleStartTimeStamp = System.DateTime.Now.Ticks;
                UserData.Instance.GetService().SuperSaleType = GetSaleType();
                Debug.Log("start super sale, type" + UserData.Instance.GetService().SuperSaleType);
            }
            else
            {
                System.DateTime now = System.DateTime.Now;
                int secondsPassed = (int)((now.Ticks - UserData.Instance.GetService().SaleStartTimeStamp) / 10000000);


                // When the sale window has fully elapsed, the sale stamp is zeroed and the
                // cooldown starts now, which hands control to the branch above on later calls.
                if (secondsPassed >= SuperSaleConfig.SuperSaleTime)
                {
                    Debug.Log("super sale finished");
                    UserData.Instance.GetService().SaleStartTimeStamp = 0;
                    UserData.Instance.GetService().SaleCDStartTimeStamp = System.DateTime.Now.Ticks;
                    Debug.Log("set sale cd start time " + UserData.Instance.GetService().SaleCDStartTimeStamp);
                }
            }
        }
    }
}
