/*
 * Thin wrappers over the current HttpContext for writing, reading and expiring cookies; every call
 * needs a live HTTP request.
 */
using System;
using System.Web;

namespace Nt.Tool
{
    public class UserCookie
    {
        /// <summary>
        /// 增加用户cookie
        /// </summary>
        public static void AddUserCookie(string Name, string Value)
        {
            // Non-permanent cookies expire 180 minutes after they are set.
            AddUserCookie(Name, Value, false);
        }
        /// <summary>
        /// 清除指定Cookie
        /// </summary>
        public static void RomoveCookie(string Name)
        {
            // Removal re-sends the request's cookie with an expiry ten days in the past, so the
            // browser discards it; an absent cookie is ignored.
            HttpCookie cookie = HttpContext.Current.Request.Cookies[Name];
            if (cookie != null)
            {
                cookie.Expires = DateTime.Now.AddDays(-10d);
                HttpContext.Current.Response.Cookies.Add(cookie);
            }

        }
        /// <summary>
        /// 读取指定cookie值
        /// </summary>
        public static HttpCookie GetCookie(string Name)
        {
            // Returns null when the request carries no cookie with this name.
            HttpCookie cookie = HttpContext.Current.Request.Cookies[Name];
            return cookie;
        }
        /// <summary>
        /// 添加cookie
        /// </summary>
        /// <param name="Permanent">是否长期</param>
        public static void AddUserCookie(string Name, string Value, bool Permanent)
        {

            HttpCookie cookie = new HttpCookie(Name, Value);
            // Path "/" makes the cookie visible to the whole site.
            cookie.Path = "/";
            if (Permanent)
            {
                // DateTime.MaxValue serves as a never-expiring date for a "permanent" cookie.
                cookie.Expires = DateTime.MaxValue;
            }
            else
            {
                cookie.Expires = DateTime.Now.AddMinutes(180d);
            }
            AddUserCookie(cookie);
        }
        /// <summary>
        /// 增加cookie
        /// </summary>
        public static void AddUserCookie(HttpCookie cookie)
        {

            HttpContext.Current.Response.Cookies.Add(cookie);

        }



    }
}
