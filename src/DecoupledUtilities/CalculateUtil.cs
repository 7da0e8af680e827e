using System;

namespace DecoupledUtilities
{
    public static class CalculateUtil
    {
        /// <summary>
        /// Grosses up so the fee is covered after the percentage is taken. For example, amount 100,
        /// rate 2.9 and 30 cents gives (100 + 0.30) / 0.971 - 100 = 3.30. A rate of 100 divides by
        /// zero.
        /// </summary>
        public static double CalculateTransactionFee(double amount, double commissionRate, int fixedCommissionInCents)
        {
            double fixedCommission = fixedCommissionInCents * 0.01;
            double commissionFraction = commissionRate * 0.01;

            // Rounds to cents, with halves rounded away from zero.
            return Math.Round(((amount + fixedCommission) / (1 - commissionFraction) - amount), 2, MidpointRounding.AwayFromZero);
        }

        public static bool EnoughDiskSpace(double downloadSizeInBytes, double availableDiskSizeInBytes)
        {            
            // Requires more than 100 MB to remain free after the download; exactly 100 MB left
            // returns false.
            return (availableDiskSizeInBytes - downloadSizeInBytes) > 104857600; //100MB = 104,857,600 bytes 
        }

        public static int ProgressOutOfHundred(this long bytesReceived, long totalBytesToReceive)
        {
            // A total of zero gives infinity or NaN, which falls through to 90.
            var progress = (double)bytesReceived / totalBytesToReceive;

            //As the final download file size doesnt match the data coming from the server sometimes progress is negative. 
            //In this scenario we move progress towards 100%
            if (progress >= 0 && progress <= 1)
            {
                // Truncates, so 0.999 shows as 99.
                return (int)(progress * 100);
            }
            // Any out-of-range ratio, either negative or above 1, reports 90.
            return 90;
        }

        //This algorithm uses the spherical law of cosines to work out distance on the sphere. 
        public static double calculateDistance(double lat1, double lon1, double lat2, double lon2, char unit)
        {
            //if locations are the same it return zero
            if ((lat1 == lat2) && (lon1 == lon2))
            {
                return 0;
            }
            else
            {
                // Any unit other than 'K' or 'N' returns miles.
                double theta = lon1 - lon2;
                double dist = Math.Sin(degToRad(lat1)) * Math.Sin(degToRad(lat2)) + Math.Cos(degToRad(lat1)) * Math.Cos(degToRad(lat2)) * Math.Cos(degToRad(theta));
                // Rounding can push the cosine slightly above 1 for nearly equal points, and Acos
                // then returns NaN.
                dist = Math.Acos(dist);
                dist = radToDeg(dist);
                // One degree is 60 nautical miles, and 60 × 1.1515 ≈ 69.09 statute miles. For
                // example, 1° gives about 111.2 km.
                dist = dist * 60 * 1.1515; //convert to miles

                //final result will be in Km / Mile / Nautical Miles
                if (unit == 'K') /* Kilometers*/
                {
                    dist = (dist) * 1.609344;
                } else if (unit == 'N') /* Nautical Miles */
                {
                    dist = dist * 0.8684;
                }
                return (dist);
            }
        }

        private static double degToRad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }

        private static double radToDeg(double rad)
        {
            return (rad / Math.PI * 180.0);
        }
    }
}
