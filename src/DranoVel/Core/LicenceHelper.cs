/*
 * Checks the stored licence. The settings' licence code is decrypted by HashHelper into two
 * '|'-separated parts. It is valid only when the first part equals the stored QQCode and the
 * second, a timestamp, is not earlier than Utils.NowDateTimestamp(). GetLicenceDate turns that
 * second part into a date.
 */
using System;

namespace DranoVel.Core
{
    /// <summary>
    /// 授权许可文件
    /// </summary>
    public class LicenceHelper
    {
        /// <summary>
        /// 检测授权许可文件是否有效
        /// </summary>
        /// <returns></returns>
        public static bool CheckLicence(  )
        {
            SettingInfo s = SettingFactory.Get();
            if (string.IsNullOrEmpty(s.LicenceCode)||string.IsNullOrEmpty(s.QQCode))
            {
                return false;
            }
            string qq = s.QQCode;
            string decstr=HashHelper.Decrypt(s.LicenceCode, HashHelper.myKey);

            // Empty pieces are dropped before counting, so exactly two non-empty parts are
            // required.
            string[] ltype = decstr.Split(new string[] { "|" },StringSplitOptions.RemoveEmptyEntries);
            if (ltype.Length!=2)
            {
                return false;
            }
            if (ltype[0]!=qq)
            {
                return false;
            }
            

            int z0 = Utils.NowDateTimestamp();
            int z1 = 0;
            int.TryParse(ltype[1], out z1);
            if (z1 >= z0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 获取授权许可日期
        /// </summary>
        /// <returns></returns>
        public static DateTime GetLicenceDate( )
        {
            string decstr = HashHelper.Decrypt(SettingFactory.Get().LicenceCode, HashHelper.myKey);

            string[] ltype = decstr.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

            // Unlike CheckLicence there are no checks, so a code that decrypts to fewer than two
            // parts or a non-numeric second part throws.
            DateTime z1 = Utils.TimestampToDate( int.Parse(ltype[1]));
            return z1;
        }
    }
}
