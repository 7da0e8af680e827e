/*
 * Supplies the Google Cast media info and the receiver app id.
 */
using FenveRa;
using Android.Gms.Cast;
using Utilities;

namespace FenveRa
{
    public interface ICastInfoHelper
    {
        MediaInfo getMediaInfo();

        string getAppId();
    }
}
