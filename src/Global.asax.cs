using System;
using System.Configuration;
using System.Web;

namespace ASP
{
    /// <summary>
    /// The application class of the back office (Global.asax). A new session takes its language
    /// from the LangID setting in Web.config when one is set; otherwise the page's default stands.
    /// </summary>
    public class GlobalParam : HttpApplication
    {
        protected void Session_Start(object sender, EventArgs e)
        {
            string langId = ConfigurationManager.AppSettings["LangID"];
            if (!string.IsNullOrEmpty(langId))
            {
                Session["LangID"] = Convert.ToInt32(langId);
            }
        }
    }
}
