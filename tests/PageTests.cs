/*
 * Checks the report page's form as a user drives it: opening it, switching the period, ticking
 * groups and departments, changing the shop and using the list-all and clear-all links. Each test
 * opens its own session through Browser, posts the form back with one change, and then reads the
 * shown lists, their selected values and their tick marks.
 */
using Xunit;

public class PageTests
{
    /// <summary>
    /// xUnit makes a new PageTests for each test, so each test has its own Browser, cookie
    /// container and page session.
    /// </summary>
    readonly Browser browser = new Browser();

    [Fact]
    public async Task OpensWithThaiLabelsTodayAndTheShopsOfRoleOne()
    {
        await browser.Open();

        Assert.Equal("รายงานการขายตามสินค้า", browser.Text("Label1"));
        Assert.Contains("value=\"เรียกดู\"", browser.Html);
        Assert.Equal(DateTime.Now.Month.ToString(), browser.Selected("ddListMonth"));
        Assert.Equal(DateTime.Now.Year.ToString(), browser.Selected("ddListYear"));
        // The option value stays the Gregorian year, as checked just above, while its text is the
        // Buddhist-era year, for example 2025 shown as 2568; Options gives "value=text", so [1] is
        // the text.
        Assert.Equal((DateTime.Now.Year + 543).ToString(), browser.Options("ddListYear")[0].Split('=')[1]);
        Assert.Equal(new[] { "-1=All Shop", "1=สาขาสยาม", "2=Silom Branch" }, browser.Options("ddListShop"));
        Assert.Equal(new[] { "เครื่องดื่ม", "Bakery" }, browser.Items("chkListGroup"));
        Assert.Equal(3, browser.Items("chkListCategory").Length);
        Assert.Equal(6, browser.Items("chkListProduct").Length);
    }

    [Fact]
    public async Task EachPeriodShowsItsOwnLists()
    {
        await browser.Open();
        // Options returns null when the select is not in the page at all, so these lists are
        // absent in the default month period.
        Assert.Null(browser.Options("ddListDay"));
        Assert.Null(browser.Options("ddListYearTo"));

        await browser.Radio("radioYear");
        Assert.Null(browser.Options("ddListMonth"));
        Assert.NotNull(browser.Options("ddListYear"));

        await browser.Radio("radioPeriod");
        Assert.Equal(DateTime.Now.Day.ToString(), browser.Selected("ddListDay"));
        Assert.Equal(DateTime.Now.Day.ToString(), browser.Selected("ddListDayTo"));
        Assert.NotNull(browser.Options("ddListMonthTo"));

        await browser.Radio("radioMonth");
        Assert.Null(browser.Options("ddListDay"));
        Assert.NotNull(browser.Options("ddListMonth"));
    }

    [Fact]
    public async Task TickingAGroupListsItsDepartmentsAndADepartmentItsProducts()
    {
        await browser.Open();

        await browser.Tick("chkListGroup", "2");
        Assert.Equal(new[] { "เค้กและขนมปัง" }, browser.Items("chkListCategory"));
        Assert.Equal(new[] { "Croissant", "เค้กช็อกโกแลต" }, browser.Items("chkListProduct"));

        // Form carries the tick on group 2 over, so both groups' departments are listed, while
        // only the ticked department 2 gives products.
        await browser.Tick("chkListGroup", "1");
        await browser.Tick("chkListCategory", "2");
        Assert.Equal(new[] { "กาแฟ", "Tea*", "เค้กและขนมปัง" }, browser.Items("chkListCategory"));
        Assert.Equal(new[] { "ชาเขียว", "Earl Grey" }, browser.Items("chkListProduct"));
    }

    [Fact]
    public async Task ChangingTheShopReloadsTheGroups()
    {
        await browser.Open();
        await browser.Tick("chkListGroup", "2");

        await browser.Select("ddListShop", "2");

        Assert.Equal("2", browser.Selected("ddListShop"));
        // No label ends in "*", so the change of shop drops the tick on group 2 and the lists
        // return to their full length.
        Assert.Equal(new[] { "เครื่องดื่ม", "Bakery" }, browser.Items("chkListGroup"));
        Assert.Equal(3, browser.Items("chkListCategory").Length);
        Assert.Equal(6, browser.Items("chkListProduct").Length);
    }

    [Fact]
    public async Task TheAllBoxesListAndClearDepartmentsAndProducts()
    {
        await browser.Open();

        await browser.Target("ClearAllProductDept");
        Assert.Empty(browser.Items("chkListCategory"));
        Assert.Empty(browser.Items("chkListProduct"));

        // The boxes are named list$index, as Items and Boxes match them, so both groups are ticked
        // by hand in the same post.
        await browser.Target("ListAllProductDept", f => { f["chkListGroup$0"] = "1"; f["chkListGroup$1"] = "2"; });
        Assert.Equal(3, browser.Items("chkListCategory").Length);
        Assert.Equal(6, browser.Items("chkListProduct").Length);

        await browser.Target("ClearAllProduct");
        Assert.Equal(3, browser.Items("chkListCategory").Length);
        Assert.Empty(browser.Items("chkListProduct"));

        await browser.Target("ListAllProduct", f => { f["chkListCategory$0"] = "1"; f["chkListCategory$1"] = "2"; f["chkListCategory$2"] = "3"; });
        Assert.Equal(6, browser.Items("chkListProduct").Length);
    }

    [Fact]
    public async Task APageWithNoReportMadeBeforeShowsTheError()
    {
        // A fresh session asks for a page before any report has been made in it.
        await browser.Open("?page=2");

        Assert.NotEqual("", browser.Text("lbError"));
        Assert.Equal("", browser.Report.Trim());
    }
}
