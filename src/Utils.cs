using System;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

namespace ClsUtils
{
    /// <summary>
    /// Shared helpers of the report pages: the items of the date lists, dates written out in full,
    /// and the export to Excel. Lang 2 is Thai, with years in the Buddhist era; any other is English.
    /// </summary>
    public class Utils
    {
        static readonly string[] thaiMonths = { "มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม", "มิถุนายน", "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม", "พฤศจิกายน", "ธันวาคม" };
        static readonly string[] englishMonths = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

        public ListItemCollection createDay()
        {
            ListItemCollection items = new ListItemCollection();
            for (int i = 1; i <= 31; i++)
            {
                items.Add(new ListItem(i.ToString(), i.ToString()));
            }
            return items;
        }

        public ListItemCollection createMonth(int lang)
        {
            ListItemCollection items = new ListItemCollection();
            for (int i = 1; i <= 12; i++)
            {
                items.Add(new ListItem(monthName(lang, i), i.ToString()));
            }
            return items;
        }

        /// <summary>
        /// The current year and the count - 1 years before it. The value is always the Gregorian year.
        /// </summary>
        public ListItemCollection createYear(int lang, int count)
        {
            ListItemCollection items = new ListItemCollection();
            int year = DateTime.Now.Year;
            for (int i = 0; i < count; i++)
            {
                items.Add(new ListItem(displayYear(lang, year - i).ToString(), (year - i).ToString()));
            }
            return items;
        }

        /// <summary>
        /// For example day "5", month "3", year "2024" give "5 March 2024", or "5 มีนาคม 2567" for lang 2.
        /// </summary>
        public string convertFullDate(int lang, string day, string month, string year, string separator)
        {
            return Convert.ToInt32(day) + separator + monthName(lang, Convert.ToInt32(month)) + separator + displayYear(lang, Convert.ToInt32(year));
        }

        /// <summary>
        /// Sends the html to the browser as an Excel file named fileName, and ends the response.
        /// </summary>
        public void exportToExcel(string html, string fileName)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.ContentEncoding = Encoding.UTF8;
            response.Charset = "utf-8";
            response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
            response.Write("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body>");
            response.Write(html);
            response.Write("</body></html>");
            response.End();
        }

        string monthName(int lang, int month)
        {
            return lang == 2 ? thaiMonths[month - 1] : englishMonths[month - 1];
        }

        int displayYear(int lang, int year)
        {
            return lang == 2 ? year + 543 : year;
        }
    }
}
