/*
 * Makes reports through the page from the sample sales in the posreport database and compares the
 * table, read as each row's cell text joined by "|", with the layout genTable draws: headings, a
 * line for each product and price, a total for each heading and a grand total. Most tests go
 * through Report; one adds its own rows with the mysql client and deletes them afterwards.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

public class ReportTests
{
    readonly Browser browser = new Browser();

    // Shop 1 ("สาขาสยาม") in March 2025 of the sample: the April row and shop 2's rows are left out.
    static readonly string[] shopOneMarch =
    {
        "สินค้า|ราคา|จำนวน|ราคารวม|ส่วนลด|ราคาสุทธิ",
        "เครื่องดื่ม", "กาแฟ",
        "Espresso|50.00|3|150.00|0.00|150.00",
        "ลาเต้|60.00|1|60.00|0.00|60.00",
        "รวม กาแฟ||4|210.00|0.00|210.00",
        "Tea",
        "ชาเขียว|50.00|3|135.00|15.00|150.00",
        "รวม Tea||3|135.00|15.00|150.00",
        "รวม เครื่องดื่ม||7|345.00|15.00|360.00",
        "Bakery", "เค้กและขนมปัง",
        "Croissant|40.00|4|160.00|0.00|160.00",
        "รวม เค้กและขนมปัง||4|160.00|0.00|160.00",
        "รวม Bakery||4|160.00|0.00|160.00",
    };

    /// <summary>
    /// Order matters: choosing a shop reloads the groups and clears their ticks, so the groups are
    /// ticked after it; the month period is already selected on opening, so radioMonth needs no
    /// post.
    /// </summary>
    async Task Report(string shop, string radio, Action<Dictionary<string, string>> period)
    {
        await browser.Open();
        await browser.Select("ddListShop", shop);
        if (radio != "radioMonth")
            await browser.Radio(radio);
        await browser.Tick("chkListGroup", "1");
        await browser.Tick("chkListGroup", "2");
        // The period lists are written straight into the form, and btnReport carries the button's
        // value as Click would send it.
        await browser.Post(f => { period(f); f["btnReport"] = "เรียกดู"; });
    }

    static void March2025(Dictionary<string, string> f)
    {
        f["ddListMonth"] = "3";
        f["ddListYear"] = "2025";
    }

    [Fact]
    public async Task OneShopForAMonth()
    {
        await Report("1", "radioMonth", March2025);

        Assert.Contains("<div>สาขาสยาม</div><div>1 มีนาคม 2568 - 31 มีนาคม 2568</div>", browser.Report);
        // The grand total adds the three departments: amounts 4 + 3 + 4 = 11, totals 210 + 135 +
        // 160 = 505, discount 15, net 520.
        Assert.Equal(shopOneMarch.Append("รวมทั้งหมด||11|505.00|15.00|520.00"), Browser.Rows(browser.Report));
        Assert.Contains("class='columnHeader'", browser.Report);
        Assert.Contains("class='summary'", browser.Report);
        Assert.Contains("LinkButton1", browser.Html);
    }

    [Fact]
    public async Task AllShopsForAMonth()
    {
        await Report("-1", "radioMonth", March2025);

        string[] rows = Browser.Rows(browser.Report);
        // In All Shop mode each shop is a named heading with its own total, so after the column
        // header come shop one's 16 rows (heading, shopOneMarch without its header, total), and
        // shop two starts at row 17.
        Assert.Equal(shopOneMarch.Skip(1).Prepend("สาขาสยาม").Append("รวม สาขาสยาม||11|505.00|15.00|520.00"), rows.Skip(1).Take(shopOneMarch.Length + 1));
        // Grand total over both shops: amounts 11 + 3 = 14, totals 505 + 200 = 705, net 520 + 200
        // = 720.
        Assert.Equal(new[]
        {
            "Silom Branch", "เครื่องดื่ม", "Tea",
            "Earl Grey|40.00|2|80.00|0.00|80.00",
            "รวม Tea||2|80.00|0.00|80.00",
            "รวม เครื่องดื่ม||2|80.00|0.00|80.00",
            "Bakery", "เค้กและขนมปัง",
            "เค้กช็อกโกแลต|120.00|1|120.00|0.00|120.00",
            "รวม เค้กและขนมปัง||1|120.00|0.00|120.00",
            "รวม Bakery||1|120.00|0.00|120.00",
            "รวม Silom Branch||3|200.00|0.00|200.00",
            "รวมทั้งหมด||14|705.00|15.00|720.00",
        }, rows.Skip(shopOneMarch.Length + 2));
        Assert.Contains("<div>ทุกร้านค้า</div>", browser.Report);
    }

    [Fact]
    public async Task YearAndPeriodTakeTheirOwnDates()
    {
        await Report("2", "radioYear", f => f["ddListYear"] = "2025");
        Assert.Contains("<div>1 มกราคม 2568 - 31 ธันวาคม 2568</div>", browser.Report);
        Assert.Contains("รวมทั้งหมด||6|360.00|0.00|360.00", Browser.Rows(browser.Report));

        // The period runs across a year end, 10 March 2025 to 5 January 2026, so the two
        // Buddhist-era years differ.
        await Report("1", "radioPeriod", f =>
        {
            f["ddListDay"] = "10"; f["ddListMonth"] = "3"; f["ddListYear"] = "2025";
            f["ddListDayTo"] = "5"; f["ddListMonthTo"] = "1"; f["ddListYearTo"] = "2026";
        });
        Assert.Contains("<div>10 มีนาคม 2568 - 5 มกราคม 2569</div>", browser.Report);
        // Keeping rows with ".00|" but not "รวม " leaves product lines and the grand total.
        // Espresso sold at two prices gives two lines. Sums: 1 + 3 + 3 + 4 + 2 = 13, 730 total, 35
        // discount, 765 net.
        Assert.Equal(new[]
        {
            "Espresso|50.00|1|50.00|0.00|50.00",
            "Espresso|55.00|3|165.00|0.00|165.00",
            "ชาเขียว|50.00|3|135.00|15.00|150.00",
            "Croissant|40.00|4|160.00|0.00|160.00",
            "เค้กช็อกโกแลต|120.00|2|220.00|20.00|240.00",
            "รวมทั้งหมด||13|730.00|35.00|765.00",
        }, Browser.Rows(browser.Report).Where(r => r.Contains(".00|") && !r.StartsWith("รวม ")));

        // Reopened from a paging link, the period's From and To years come back as they were.
        await browser.Open("?page=1");
        Assert.Equal("2025", browser.Selected("ddListYear"));
        Assert.Equal("2026", browser.Selected("ddListYearTo"));
        Assert.Contains("<div>10 มีนาคม 2568 - 5 มกราคม 2569</div>", browser.Report);
    }

    [Fact]
    public async Task TickedDepartmentsAndProductsNarrowTheReport()
    {
        await browser.Open();
        await browser.Select("ddListShop", "1");
        await browser.Tick("chkListGroup", "1");
        // Ticking department 2 alone narrows the report to Tea, so the group and grand totals
        // equal the Tea line.
        await browser.Tick("chkListCategory", "2");
        await browser.Post(f => { March2025(f); f["btnReport"] = "เรียกดู"; });
        Assert.Equal(new[] { "เครื่องดื่ม", "Tea", "ชาเขียว|50.00|3|135.00|15.00|150.00", "รวม Tea||3|135.00|15.00|150.00", "รวม เครื่องดื่ม||3|135.00|15.00|150.00", "รวมทั้งหมด||3|135.00|15.00|150.00" },
            Browser.Rows(browser.Report).Skip(1));

        // Earl Grey has no sales in this shop that month: no report, and no export link.
        await browser.Post(f => { f["chkListProduct$1"] = "4"; f["btnReport"] = "เรียกดู"; });
        Assert.Equal("", browser.Report);
        Assert.DoesNotContain("LinkButton1", browser.Html);
    }

    [Fact]
    public async Task NothingTickedAsksForAProduct()
    {
        await browser.Open();
        await browser.Click("btnReport");

        Assert.Contains("alert('ไม่มีการเลือกข้อมูลสินค้า');", browser.Html);
        Assert.Equal("", browser.Report);
        Assert.DoesNotContain("LinkButton1", browser.Html);
    }

    [Fact]
    public async Task ExportSendsTheTableAsAnExcelFile()
    {
        await Report("1", "radioMonth", March2025);
        string[] shown = Browser.Rows(browser.Report);

        await browser.Target("LinkButton1");

        Assert.Equal("application/vnd.ms-excel", browser.Response.Content.Headers.ContentType.MediaType);
        Assert.Matches("^attachment; filename=NewSaleReportByProduct_[0-9]{14}\\.xls$", browser.Response.Content.Headers.GetValues("Content-Disposition").Single());
        // The export wraps the table in an html body, so the same rows are read from the whole
        // response.
        Assert.Equal(shown, Browser.Rows(browser.Html));
        // An export has every line on one page, so no paging links are drawn.
        Assert.DoesNotContain("?page=", browser.Html);
    }

    [Fact]
    public async Task PagesHoldTwentyLinesAndTheLastTheGrandTotal()
    {
        // 25 products of their own in shop 2, sold on one day of 2024, for this test alone.
        string inserts = "INSERT INTO productdept VALUES (90, 'Paging', 2, 0);";
        // Product ids 101 to 125, named Paging 01 to Paging 25 so {i:00} rebuilds them; cleanup
        // finds them by ProductID > 100 and department 90.
        for (int i = 1; i <= 25; i++)
        {
            inserts += $"INSERT INTO products VALUES ({100 + i}, 'Paging {i:00}', 90, 0);";
            inserts += $"INSERT INTO summary_productreport VALUES ('G2', 'D90', {100 + i}, 'Paging {i:00}', '2024-06-01', 2, 0, 2, 1, 10, 10);";
        }
        // The rows go in before try, and finally removes them even when an assertion fails, so
        // other tests see only the sample data.
        Sql(inserts);
        try
        {
            await Report("2", "radioYear", f => f["ddListYear"] = "2024");
            string[] lines = Browser.Rows(browser.Report).Where(r => r.StartsWith("Paging ")).ToArray();
            Assert.Equal(Enumerable.Range(1, 20).Select(i => $"Paging {i:00}||1|10.00|0.00|10.00"), lines);
            Assert.DoesNotContain("รวมทั้งหมด", browser.Report);
            Assert.Contains("<a href='?page=2'>2</a>", browser.Report);

            await browser.Open("?page=2");
            Assert.Equal(Enumerable.Range(21, 5).Select(i => $"Paging {i:00}||1|10.00|0.00|10.00"), Browser.Rows(browser.Report).Where(r => r.StartsWith("Paging ")));
            Assert.Contains("รวมทั้งหมด||25|250.00|0.00|250.00", Browser.Rows(browser.Report));
            Assert.Contains("<a href='?page=1'>1</a>", browser.Report);
            Assert.Equal("2", browser.Selected("ddListShop"));
            Assert.Equal("radioYear", browser.Form()["periodType"]);
            Assert.Equal("2024", browser.Selected("ddListYear"));
            Assert.Equal(new[] { "เครื่องดื่ม*", "Bakery*" }, browser.Items("chkListGroup"));
        }
        finally
        {
            Sql("DELETE FROM summary_productreport WHERE ProductID > 100; DELETE FROM products WHERE ProductID > 100; DELETE FROM productdept WHERE ProductDeptID = 90;");
        }
    }

    static void Sql(string sql)
    {
        // Runs the mysql client on the posreport database with the statements on standard input;
        // closing it ends the batch, and a non-zero exit fails the test.
        ProcessStartInfo start = new ProcessStartInfo("mysql", "posreport") { RedirectStandardInput = true };
        using Process mysql = Process.Start(start);
        mysql.StandardInput.Write(sql);
        mysql.StandardInput.Close();
        mysql.WaitForExit();
        Assert.Equal(0, mysql.ExitCode);
    }
}
