<%@ WebHandler Language="C#" Class="Upload" %>
using System.Web;
using Nt.Tool;

// Stores the posted file under Storage/upload, counts the visits in a cookie and writes the stored path.
public class Upload : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        string stored = UpFileLoad.UploadFile(UpLoadFileInfo.CreateInfo("txt,md,jpg,png,gif", context.Request.Files[0]), "upload");
        HttpCookie visits = UserCookie.GetCookie("visits");
        UserCookie.AddUserCookie("visits", visits == null ? "1" : (int.Parse(visits.Value) + 1).ToString());
        UserCookie.AddUserCookie("user", "guest", true);
        context.Response.Write(stored);
    }

    public bool IsReusable
    {
        get { return true; }
    }
}
