using System;

namespace MilaVia.Types
{
    public class MMConst
    {
        public static int expy = 2011;
        /// <summary>
        /// 30th of June of MMConst.expy
        /// </summary>
        public static DateTime MME_x_p_Dt
        {
            // Built on each read, so it follows later changes to expy. June always has 30 days.
            get { return new DateTime(expy, 6, DateTime.DaysInMonth(expy, 6)); }
        }
    }
}
