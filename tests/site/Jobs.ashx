<%@ WebHandler Language="C#" Class="Jobs" %>
using System.Web;
using Nt.Tool;

// Runs the Nt.Tool job that the query names inside the request and writes its result.
public class Jobs : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        HttpRequest request = context.Request;
        switch (request.QueryString["job"])
        {
            case "upload":
                context.Response.Write(UpFileLoad.UploadFile(UpLoadFileInfo.CreateInfo(request.QueryString["allow"], request.Files[0]), "upload"));
                break;
            case "add":
                UserCookie.AddUserCookie("user", "ann", request.QueryString["permanent"] == "true");
                break;
            case "get":
                HttpCookie cookie = UserCookie.GetCookie("user");
                context.Response.Write(cookie == null ? "null" : cookie.Value);
                break;
            case "remove":
                UserCookie.RomoveCookie("user");
                break;
        }
    }

    public bool IsReusable
    {
        get { return true; }
    }
}
