/*
 * Builds a sales-by-product report for a chosen shop and period, shown as HTML on the page or sent
 * as an Excel file. On first load, Page_Load fills the date drop-downs, the shop list and a
 * cascade of group, department and product checkbox lists. If a "page" query string is present, it
 * restores the last criteria from Session and reruns the report. Postbacks with custom event
 * targets refill or clear the lower lists. btnClick turns the control state into date strings and
 * quoted ID lists and saves them in Session. It then loads the matching group, department, product
 * and summary sales tables and passes them to genTable for rendering. One MySqlConnection,
 * assigned in Page_Load and closed in Page_Unload, serves every query.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;
using BackOfficeClass.Configuration;
using ClsGenTable;
using ClsUtils;
using System.Globalization;
using System.Web.Security;
using System.Web.Profile;

/// <summary>
/// Session links the requests: btnClick writes shopID, periodType, the date parts and the quoted ID
/// lists, and the list builders write the ListAllGroup, ListAllDept and ListAllProduct comma lists
/// that later postbacks read back.
/// </summary>
public class Reports_newSummarySaleReport : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected HtmlHead Head1;
    protected Label Label1;
    protected Label Label2;
    protected RadioButton radioMonth;
    protected RadioButton radioYear;
    protected RadioButton radioPeriod;
    protected DropDownList ddListDay;
    protected DropDownList ddListMonth;
    protected DropDownList ddListYear;
    protected DropDownList ddListDayTo;
    protected DropDownList ddListMonthTo;
    protected DropDownList ddListYearTo;
    /// <summary>
    /// Shown only in period mode, together with ddListDay, by Page_Load and the three radio
    /// handlers.
    /// </summary>
    protected HtmlGenericControl toPeriod;
    protected Label Label3;
    protected DropDownList ddListShop;
    protected Label Label4;
    protected CheckBoxList chkListGroup;
    protected Panel panelGroup;
    protected Label Label5;
    protected CheckBoxList chkListCategory;
    protected Panel panelCategory;
    protected Label Label6;
    protected CheckBoxList chkListProduct;
    protected Panel panelProduct;
    protected Button btnReport;
    protected LinkButton LinkButton1;
    /// <summary>
    /// Holds the generated report HTML; btnClick empties it first, so a run that stops at the
    /// no-product alert leaves the area blank.
    /// </summary>
    protected HtmlGenericControl showReport;
    /// <summary>
    /// Page_Load sets it to empty on every request, so an error message lasts only for the request
    /// that raised it.
    /// </summary>
    protected Label lbError;
    protected HtmlForm frmNewSaleReportByDept;

    /// <summary>
    /// Typed view of Context.Profile; the cast fails at run time if the profile object is of
    /// another type.
    /// </summary>
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Typed view of the HttpApplication instance, cast the same way as Profile.
    /// </summary>
    protected new ASP.GlobalParam ApplicationInstance
    {
        get { return (ASP.GlobalParam)Context.ApplicationInstance; }
    }
    /// <summary>
    /// Page_Load replaces this with db.EstablishConnection() before any query runs; every data
    /// helper passes it to db.List, and Page_Unload closes it.
    /// </summary>
    MySqlConnection conn = new MySqlConnection();
    POSMySQL.POSControl.CDBUtil db = new POSMySQL.POSControl.CDBUtil();
    ClsGenTable.genTable generate = new ClsGenTable.genTable();
    Utils util = new Utils();
    /// <summary>
    /// Used only in createDDListShop, to read the shops this staff role may see.
    /// </summary>
    CCategory getInfo = new CCategory();
    /// <summary>
    /// Holds the alert JavaScript that btnClick registers when no group, department or product is
    /// ticked.
    /// </summary>
    public string script = "";

    public string columnHeaderColor = "#507093";
    public string summaryColor = "#EBEBEB";

    /// <summary>
    /// Taken from Session["StaffRole"] on each load (1 when absent) and passed to
    /// GetProductLevelAccess to limit the shop list.
    /// </summary>
    public int staffRoleId;

    /// <summary>
    /// Runs on every request. It sets language and texts, opens the connection and then takes one
    /// of two paths. On the first load it builds all selectors and can replay a report. On postback
    /// it reacts to the custom event targets. Any exception in either path ends up in lbError.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        lbError.Text = "";
        LinkButton1.Visible = false;

        // Language 2 is the default; it picks the first text set in setTheme and the localized
        // texts in btnClick.
        if (Session["LangID"] == null) { Session["LangID"] = 2; }

        if (Session["StaffRole"] == null)
        { staffRoleId = 1; }
        else
        {
            staffRoleId = Convert.ToInt32(Session["StaffRole"]);
        }

        try
        {
            // setTheme runs on postbacks too, so the labels are set on every request.
            int lang = Convert.ToInt32(Session["LangID"]);
            setTheme(lang);
            // The connection must be assigned before the list builders below, because they all
            // query through it.
            conn = db.EstablishConnection();
            if (!IsPostBack)
            {
                // Fill order matters. createChkListProductGroup("-1") loads every undeleted group,
                // then cascades into departments and products and sets the Session ListAll* lists
                // used by later postbacks.
                createDDListDay();
                createDDListMonth(lang);
                createDDListYear(lang);
                createDDListShop();
                createChkListProductGroup("-1");

                // PagePeriodType is written by btnClick. Here it restores the radio choice and
                // which date drop-downs are visible; with no value, month mode is the default.
                if (Session["PagePeriodType"] == null)
                {
                    radioMonth.Checked = true;
                    ddListDay.Visible = false;
                    ddListMonth.Visible = true;
                    ddListYear.Visible = true;
                    toPeriod.Visible = false;
                }
                else
                {
                    if (Session["PagePeriodType"].ToString() == "month")
                    {
                        radioMonth.Checked = true;
                        ddListDay.Visible = false;
                        ddListMonth.Visible = true;
                        ddListYear.Visible = true;
                        toPeriod.Visible = false;
                    }
                    else if (Session["PagePeriodType"].ToString() == "year")
                    {
                        radioYear.Checked = true;
                        ddListDay.Visible = false;
                        ddListMonth.Visible = false;
                        ddListYear.Visible = true;
                        toPeriod.Visible = false;
                    }
                    else if (Session["PagePeriodType"].ToString() == "period")
                    {
                        radioPeriod.Checked = true;
                        ddListDay.Visible = true;
                        ddListMonth.Visible = true;
                        ddListYear.Visible = true;
                        toPeriod.Visible = true;
                    }
                }

                // A "page" query string reruns the last report for that page. Every Session key
                // read below must already exist (btnClick sets them), or ToString on null throws
                // and the catch shows the error.
                if (Request.QueryString.Get("page") != null)
                {
                    int page = Convert.ToInt32(Request.QueryString.Get("page"));

                    string shopId = Session["shopID"].ToString();
                    // The Session lists hold quoted values from btnClick. For example, "'3','7'"
                    // splits into "'3'" and "'7'". An empty string splits into one empty element,
                    // which the checks at 194, 218 and 242 skip.
                    string[] groupId = Session["productGroupID"].ToString().Split(',');
                    string[] deptId = Session["productDeptID"].ToString().Split(',');
                    string[] prodId = Session["productID"].ToString().Split(',');

                    string startDate = "";
                    string endDate = "";

                    bool isExport = false;

                    // btnClick reads the period, shop and ticked items straight from the controls,
                    // so restoring them here is what makes the rerun use the stored criteria.
                    ddListShop.SelectedValue = shopId;

                    if (Session["periodType"].ToString() == "month")
                    {
                        radioMonth.Checked = true;
                        ddListMonth.SelectedValue = Session["month"].ToString();
                        ddListYear.SelectedValue = Session["year"].ToString();

                        startDate = string.Format("{0:0000}", Convert.ToInt32(Session["year"].ToString())) + "-"
                                    + string.Format("{0:00}", Convert.ToInt32(Session["month"].ToString())) + "-"
                                    + "01";

                        endDate = string.Format("{0:0000}", Convert.ToInt32(Session["year"].ToString())) + "-"
                                    + string.Format("{0:00}", Convert.ToInt32(Session["month"].ToString())) + "-"
                                    + DateTime.DaysInMonth(Convert.ToInt32(Session["year"].ToString()), Convert.ToInt32(Session["month"].ToString()));
                    }
                    else if (Session["periodType"].ToString() == "year")
                    {
                        radioYear.Checked = true;
                        ddListYear.SelectedValue = Session["year"].ToString();

                        startDate = string.Format("{0:0000}", Convert.ToInt32(Session["year"].ToString())) + "-"
                                        + "01-"
                                        + "01";

                        endDate = string.Format("{0:0000}", Convert.ToInt32(Session["year"].ToString())) + "-"
                                        + "12-"
                                        + "31";
                    }
                    else if (Session["periodType"].ToString() == "period")
                    {
                        radioPeriod.Checked = true;
                        ddListDay.SelectedValue = Session["day"].ToString();
                        ddListMonth.SelectedValue = Session["month"].ToString();
                        ddListYear.SelectedValue = Session["year"].ToString();
                        ddListDayTo.SelectedValue = Session["dayTo"].ToString();
                        ddListMonthTo.SelectedValue = Session["monthTo"].ToString();
                        ddListYearTo.SelectedValue = Session["yearTo"].ToString();

                        startDate = string.Format("{0:0000}", Convert.ToInt32(Session["year"].ToString())) + "-"
                                        + string.Format("{0:00}", Convert.ToInt32(Session["month"].ToString()))
                                        + string.Format("{0:00}", Convert.ToInt32(Session["day"].ToString()));

                        endDate = string.Format("{0:0000}", Convert.ToInt32(Session["yearTo"].ToString())) + "-"
                                        + string.Format("{0:00}", Convert.ToInt32(Session["monthTo"].ToString())) + "-"
                                        + string.Format("{0:00}", Convert.ToInt32(Session["dayTo"].ToString()));
                    }


                    // An empty stored list means nothing was ticked, so no item is selected. A
                    // first element of "-1" ticks every item; otherwise each stored value is
                    // matched against the item values.
                    if (Session["productGroupID"].ToString() != "")
                    {
                        if (groupId[0] == "-1")
                        {
                            for (int i = 0; i < chkListGroup.Items.Count; i++)
                            {
                                chkListGroup.Items[i].Selected = true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < groupId.Length; i++)
                            {
                                for (int j = 0; j < chkListGroup.Items.Count; j++)
                                {
                                    // Substring strips the quotes btnClick added: "'12'" (length
                                    // 4) gives Substring(1, 2) = "12", which is then compared with
                                    // the item value.
                                    if (groupId[i].Substring(1, groupId[i].Length - 2) == chkListGroup.Items[j].Value)
                                    {
                                        chkListGroup.Items[j].Selected = true;
                                    }
                                }
                            }
                        }
                    }

                    // Same restore rule as for groups, applied to the department list.
                    if (Session["productDeptID"].ToString() != "")
                    {
                        if (deptId[0] == "-1")
                        {
                            for (int j = 0; j < chkListCategory.Items.Count; j++)
                            {
                                chkListCategory.Items[j].Selected = true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < deptId.Length; i++)
                            {
                                for (int j = 0; j < chkListCategory.Items.Count; j++)
                                {
                                    if (deptId[i].Substring(1, deptId[i].Length - 2) == chkListCategory.Items[j].Value)
                                    {
                                        chkListCategory.Items[j].Selected = true;
                                    }
                                }
                            }
                        }
                    }

                    // Same restore rule again, for the product list.
                    if (Session["productID"].ToString() != "")
                    {
                        if (prodId[0] == "-1")
                        {
                            for (int j = 0; j < chkListProduct.Items.Count; j++)
                            {
                                chkListProduct.Items[j].Selected = true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < prodId.Length; i++)
                            {
                                for (int j = 0; j < chkListProduct.Items.Count; j++)
                                {
                                    if (prodId[i].Substring(1, prodId[i].Length - 2) == chkListProduct.Items[j].Value)
                                    {
                                        chkListProduct.Items[j].Selected = true;
                                    }
                                }
                            }
                        }
                    }

                    // The replay is always on-screen (isExport false), but it uses the requested
                    // page number instead of 1.
                    btnClick(isExport, page);
                }
            }
            else
            {
                // postEventSourceID and postEventArgumentID are the page's __EVENTTARGET and
                // __EVENTARGUMENT field names; a missing field becomes an empty string.
                string eventTarget = "";
                if (Request[postEventSourceID] != null)
                {
                    eventTarget = Request[postEventSourceID];
                }
                else
                {
                    eventTarget = string.Empty;
                }

                string eventArgument = "";
                if (Request[postEventArgumentID] != null)
                {
                    eventArgument = Request[postEventArgumentID];
                }
                else
                {
                    eventArgument = string.Empty;
                }

                // ListAllProductDept reloads departments for every group in
                // Session["ListAllGroup"]; an empty list clears both lower lists instead.
                if (eventTarget == "ListAllProductDept")
                {
                    if (Session["ListAllGroup"].ToString() != "")
                    {
                        createChkListProductDept(Session["ListAllGroup"].ToString());
                    }
                    else
                    {
                        chkListCategory.Items.Clear();
                        chkListProduct.Items.Clear();
                    }
                }
                else if (eventTarget == "ClearAllProductDept")
                {
                    chkListCategory.Items.Clear();
                    chkListProduct.Items.Clear();
                }

                // ListAllProduct reloads products for every department in Session["ListAllDept"],
                // which createChkListProductDept sets on the first load.
                if (eventTarget == "ListAllProduct")
                {
                    createChkListProduct(Session["ListAllDept"].ToString());
                }
                else if (eventTarget == "ClearAllProduct")
                {
                    chkListProduct.Items.Clear();
                }
            }


        }
        catch (Exception ex)
        {
            // Exceptions are turned into text in lbError rather than an error page.
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }

    }

    /// <summary>
    /// Closes the shared connection once the page has rendered; no query may run after this point.
    /// </summary>
    protected void Page_Unload(object sender, EventArgs e)
    {
        conn.Close();
    }

    /// <summary>
    /// Value 2 selects the first text set and returns early; any other value gets the English
    /// texts.
    /// </summary>
    protected void setTheme(int lang)
    {
        if (lang == 2)
        {
            Label1.Text = "รายงานการขายตามสินค้า";
            Label2.Text = "ในช่วง :";
            radioMonth.Text = "เดือน";
            radioYear.Text = "ปี";
            radioPeriod.Text = "ช่วงเวลา";
            Label3.Text = "ระบุร้านค้า :";
            Label4.Text = "ระบุกลุ่มสินค้า";
            Label5.Text = "ระบุหมวดสินค้า";
            Label6.Text = "ระบุสินค้า";
            btnReport.Text = "เรียกดู";

            return;
        }

        Label1.Text = "Sale report by Product";
        Label2.Text = "Period Type :";
        radioMonth.Text = "Month";
        radioYear.Text = "Year";
        radioPeriod.Text = "Period";
        Label3.Text = "Shop :";
        Label4.Text = "Product Group";
        Label5.Text = "Product Dept";
        Label6.Text = "Product";
        btnReport.Text = "Create Report";
    }

    /// <summary>
    /// Two separate collections give each drop-down its own ListItem objects; sharing the same
    /// instances would tie their Selected state together.
    /// </summary>
    protected void createDDListDay()
    {
        ListItemCollection tbl1 = util.createDay();
        ListItemCollection tbl2 = util.createDay();

        for (int i = 0; i < tbl1.Count; i++)
        {
            ddListDay.Items.Add(tbl1[i]);
        }

        for (int i = 0; i < tbl2.Count; i++)
        {
            ddListDayTo.Items.Add(tbl2[i]);
        }

        // Setting SelectedValue throws if no item has exactly that value, so today's day must
        // appear unpadded, for example "7" and not "07".
        ddListDay.SelectedValue = DateTime.Now.Day.ToString();
        ddListDayTo.SelectedValue = DateTime.Now.Day.ToString();
    }

    protected void createDDListMonth(int lang)
    {
        ListItemCollection tbl1 = util.createMonth(lang);
        ListItemCollection tbl2 = util.createMonth(lang);

        for (int i = 0; i < tbl1.Count; i++)
        {
            ddListMonth.Items.Add(tbl1[i]);
        }

        for (int i = 0; i < tbl2.Count; i++)
        {
            ddListMonthTo.Items.Add(tbl2[i]);
        }

        // Today's month number must likewise match an item value exactly.
        ddListMonth.SelectedValue = DateTime.Now.Month.ToString();
        ddListMonthTo.SelectedValue = DateTime.Now.Month.ToString();
    }

    protected void createDDListYear(int lang)
    {
        // Both year lists default to the current year of DateTime.Now, so that year must be among
        // the generated values.
        ListItemCollection tbl1 = util.createYear(lang, 5);
        ListItemCollection tbl2 = util.createYear(lang, 5);

        for (int i = 0; i < tbl1.Count; i++)
        {
            ddListYear.Items.Add(tbl1[i]);
        }

        for (int i = 0; i < tbl2.Count; i++)
        {
            ddListYearTo.Items.Add(tbl2[i]);
        }

        ddListYear.SelectedValue = DateTime.Now.Year.ToString();
        ddListYearTo.SelectedValue = DateTime.Now.Year.ToString();
    }

    /// <summary>
    /// Lists the shops this role may see, then puts "All Shop" with value "-1" at the top.
    /// </summary>
    protected void createDDListShop()
    {
        DataTable rs = getInfo.GetProductLevelAccess(-999, staffRoleId, conn);
        ddListShop.DataSource = rs;
        ddListShop.DataTextField = "ProductLevelName";
        ddListShop.DataValueField = "ProductLevelID";
        ddListShop.DataBind();
        // The insert comes after DataBind because DataBind rebuilds the item list. The "-1" value
        // is the no-filter marker checked throughout btnClick and the data helpers.
        ddListShop.Items.Insert(0, "All Shop");
        ddListShop.Items[0].Value = "-1";
    }

    /// <summary>
    /// "-1" skips the shop filter. Both callers pass "-1", so every undeleted group is listed
    /// whatever shop is chosen.
    /// </summary>
    protected void createChkListProductGroup(string shopId)
    {
        string listAll = "";

        string sql = "SELECT * FROM productgroup WHERE deleted = 0";
        if (shopId != "-1")
        {
            sql += " and ProductLevelID in(" + shopId + ")";
        }

        DataTable rs = db.List(sql, conn);
        chkListGroup.DataSource = rs;
        chkListGroup.DataTextField = "ProductGroupName";
        chkListGroup.DataValueField = "ProductGroupID";
        chkListGroup.DataBind();

        // Builds an unquoted comma list of all listed group IDs. For example, rows with IDs 3 and
        // 5 give "3,5", which works inside IN(...).
        int row = 0;
        for (int i = 0; i < rs.Rows.Count; i++)
        {
            row++;
            if (row != 1)
                listAll += ",";

            listAll += rs.Rows[i]["ProductGroupID"].ToString();
        }

        // Both branches write Session["ListAllGroup"], so an empty result leaves no old list
        // behind. A non-empty list cascades into the department list.
        if (listAll != "")
        {
            Session["ListAllGroup"] = listAll;
            createChkListProductDept(listAll);
        }
        else
        {
            Session["ListAllGroup"] = listAll;
            chkListCategory.Items.Clear();
            chkListProduct.Items.Clear();
        }
    }

    /// <summary>
    /// groupId may be the unquoted ListAllGroup list or the quoted list from
    /// chkListGroup_SelectedIndexChanged; either form is pasted into IN(...) unchanged.
    /// </summary>
    protected void createChkListProductDept(string groupId)
    {
        string listAll = "";

        string sql = "SELECT * FROM productdept WHERE deleted = 0";
        if (groupId != "-1")
        {
            sql += " and ProductGroupID in(" + groupId + ")";
        }

        DataTable rs = db.List(sql, conn);
        chkListCategory.DataSource = rs;
        chkListCategory.DataTextField = "ProductDeptName";
        chkListCategory.DataValueField = "ProductDeptID";
        chkListCategory.DataBind();

        // Same comma-list build as for groups, stored as Session["ListAllDept"] and cascaded into
        // the product list.
        int row = 0;
        for (int i = 0; i < rs.Rows.Count; i++)
        {
            row++;
            if (row != 1)
                listAll += ",";

            listAll += rs.Rows[i]["ProductDeptID"].ToString();
        }

        if (listAll != "")
        {
            Session["ListAllDept"] = listAll;
            createChkListProduct(listAll);
        }
        else
        {
            Session["ListAllDept"] = listAll;
            chkListProduct.Items.Clear();
            chkListProduct.Items.Clear();
        }
    }

    /// <summary>
    /// Last step of the cascade: binds products for the given departments and stores their IDs in
    /// Session["ListAllProduct"].
    /// </summary>
    protected void createChkListProduct(string deptId)
    {
        string listAll = "";

        string sql = "SELECT * FROM products WHERE deleted = 0";
        if (deptId != "-1")
        {
            sql += " and ProductDeptID in(" + deptId + ")";
        }

        DataTable rs = db.List(sql, conn);
        chkListProduct.DataSource = rs;
        chkListProduct.DataTextField = "ProductName";
        chkListProduct.DataValueField = "ProductID";
        chkListProduct.DataBind();

        int row = 0;
        for (int i = 0; i < rs.Rows.Count; i++)
        {
            row++;
            if (row != 1)
                listAll += ",";

            listAll += rs.Rows[i]["ProductID"].ToString();
        }

        Session["ListAllProduct"] = listAll;
    }

    /// <summary>
    /// The button always shows page 1 on screen.
    /// </summary>
    protected void btnReport_Click(object sender, EventArgs e)
    {
        int page = 1;
        bool isExport = false;
        btnClick(isExport, page);
    }

    /// <summary>
    /// Reads all criteria from the controls and saves them to Session for later replays. It then
    /// picks the group, department and product tables to report on, queries the summary sales rows,
    /// and renders or exports the result.
    /// </summary>
    protected void btnClick(bool isExport, int page)
    {

        showReport.InnerHtml = "";

        string day = "";
        string month = "";
        string year = "";
        string dayTo = "";
        string monthTo = "";
        string yearTo = "";
        string periodType = "";
        string shopId = "";
        string productGroup = "";
        string productDept = "";
        string productID = "";
        string startDate = "";
        string endDate = "";
        string shopName = "";


        int lang = Convert.ToInt32(Session["LangID"]);

        bool isNewTB = false;
        
        shopId = ddListShop.SelectedValue;
        Session["shopID"] = shopId;

        // If no radio is checked, the dates stay "" and the sales query runs with no date limit.
        if (radioMonth.Checked == true)
        {
            periodType = "month";
            month = ddListMonth.SelectedValue;
            year = ddListYear.SelectedValue;

            Session["periodType"] = "month";
            Session["day"] = "1";
            Session["month"] = month;
            Session["year"] = year;
            // Month mode saves the whole month as a day span; for example, month 4 gives a dayTo
            // of 30. This lets convertFullDate and later restores work with a full start and end
            // date.
            Session["dayTo"] = DateTime.DaysInMonth(Convert.ToInt32(year), Convert.ToInt32(month));
            Session["monthTo"] = month;
            Session["yearTo"] = year;


            startDate = string.Format("{0:0000}", Convert.ToInt32(year)) + "-"
                            + string.Format("{0:00}", Convert.ToInt32(month)) + "-"
                            + "01";

            endDate = string.Format("{0:0000}", Convert.ToInt32(year)) + "-"
                                + string.Format("{0:00}", Convert.ToInt32(month)) + "-"
                                + DateTime.DaysInMonth(Convert.ToInt32(year), Convert.ToInt32(month));

        }
        else if (radioYear.Checked == true)
        {
            periodType = "year";
            year = ddListYear.SelectedValue;

            Session["periodType"] = "year";
            Session["day"] = "1";
            Session["month"] = "1";
            Session["year"] = year;
            // Year mode fixes the span to day 1 of month 1 through day 31 of month 12 of the
            // chosen year.
            Session["dayTo"] = "31";
            Session["monthTo"] = "12";
            Session["yearTo"] = year;

            startDate = string.Format("{0:0000}", Convert.ToInt32(year)) + "-"
                            + "01-"
                            + "01";

            endDate = string.Format("{0:0000}", Convert.ToInt32(year)) + "-"
                                + "12-"
                                + "31";

        }
        else if (radioPeriod.Checked == true)
        {
            periodType = "period";
            day = ddListDay.SelectedValue;
            month = ddListMonth.SelectedValue;
            year = ddListYear.SelectedValue;
            dayTo = ddListDayTo.SelectedValue;
            monthTo = ddListMonthTo.SelectedValue;
            yearTo = ddListYearTo.SelectedValue;

            Session["periodType"] = "period";
            Session["day"] = ddListDay.SelectedValue;
            Session["month"] = ddListMonth.SelectedValue;
            Session["year"] = ddListYear.SelectedValue;
            Session["dayTo"] = ddListDayTo.SelectedValue;
            Session["monthTo"] = ddListMonthTo.SelectedValue;
            Session["yearTo"] = ddListYearTo.SelectedValue;

            // Each part is zero-padded, for example day "5" becomes "05". Nothing here orders the
            // two dates, so a start after the end matches no rows.
            startDate = string.Format("{0:0000}", Convert.ToInt32(year)) + "-"
                            + string.Format("{0:00}", Convert.ToInt32(month)) + "-"
                            + string.Format("{0:00}", Convert.ToInt32(day));

            endDate = string.Format("{0:0000}", Convert.ToInt32(yearTo)) + "-"
                            + string.Format("{0:00}", Convert.ToInt32(monthTo)) + "-"
                            + string.Format("{0:00}", Convert.ToInt32(dayTo));

        }

        // Read by Page_Load on the next first load to restore the radio choice.
        Session["PagePeriodType"] = periodType;

        // Collects the ticked groups as escaped, quoted values. For example, items 3 and 7 give
        // "'3','7'". The string is saved even when empty, which the replay treats as nothing
        // ticked.
        int row = 0;
        for (int i = 0; i < chkListGroup.Items.Count; i++)
        {
            if (chkListGroup.Items[i].Selected == true)
            {

                row++;
                if (row != 1)
                {
                    productGroup += ",";
                }
                productGroup += "'" + MySqlHelper.EscapeString(chkListGroup.Items[i].Value) + "'";
            }
        }

        Session["productGroupID"] = productGroup;

        // Same quoted list build for ticked departments.
        row = 0;
        for (int i = 0; i < chkListCategory.Items.Count; i++)
        {
            if (chkListCategory.Items[i].Selected == true)
            {

                row++;
                if (row != 1)
                {
                    productDept += ",";
                }
                productDept += "'" + MySqlHelper.EscapeString(chkListCategory.Items[i].Value) + "'";
            }
        }

        Session["productDeptID"] = productDept;


        // Same quoted list build for ticked products.
        row = 0;
        for (int i = 0; i < chkListProduct.Items.Count; i++)
        {
            if (chkListProduct.Items[i].Selected == true)
            {

                row++;
                if (row != 1)
                {
                    productID += ",";
                }
                productID += "'" + MySqlHelper.EscapeString(chkListProduct.Items[i].Value) + "'";
            }
        }

        Session["productID"] = productID;

        DataTable rsShop = new DataTable();
        DataTable rsGroup = new DataTable();
        DataTable rsDept = new DataTable();
        DataTable rsProd = new DataTable();
        DataTable rs = new DataTable();
        shopName = "";
       

        // A single shop needs a row that also passes getProductLevelData's isshop and showinreport
        // filters; with no such row, Rows[0] throws and the catch in the caller reports it.
        if (shopId != "-1")
        {
            rsShop = getProductLevelData(shopId);
            shopName = rsShop.Rows[0]["ProductLevelName"].ToString();
        }
        else
        {
            if (lang == 2)
            { shopName = "ทุกร้านค้า"; }
            else
            { shopName = "All Shop"; }
        }

       

        // The deepest level with ticks sets the product scope. Groups alone mean all departments
        // and products in those groups.
        if (productGroup != "" && productDept == "" && productID == "")
        {
            rsGroup = getProductGroupData(productGroup);
           
            if (productGroup == "-1")
            {
                rsDept = getProductDeptDataFromGroup(Session["ListAllGroup"].ToString());
                rsProd = getProductDataFromGroup(Session["ListAllGroup"].ToString());                
            }
            else
            {
                rsDept = getProductDeptDataFromGroup(productGroup);
                rsProd = getProductDataFromGroup(productGroup);                
            }

        }
        else if (productDept != "" && productID == "")
        {
            if (productGroup == "")
            {
                rsGroup = getProductGroupData(Session["ListAllGroup"].ToString());
            }
            else
            {
                rsGroup = getProductGroupData(productGroup);
            }

            rsDept = getProductDeptData(productDept);
            rsProd = getProductDataFromDept(productDept);
           

        }
        else if (productID != "")
        {
            if (productGroup == "")
            {
                rsGroup = getProductGroupData(Session["ListAllGroup"].ToString());
            }
            else
            {
                rsGroup = getProductGroupData(productGroup);
            }

            if (productDept == "")
            {
                rsDept = getProductDeptData(Session["ListAllDept"].ToString());
            }
            else
            {
                rsDept = getProductDeptData(productDept);
            }

            rsProd = getProductData(productID);
            
        }
        else
        {
            // Nothing ticked: an alert is registered as a script block (the true argument adds
            // script tags) and the method returns, leaving the report area empty.
            if (lang == 2)
            {
                script = string.Format("alert('{0}');", "ไม่มีการเลือกข้อมูลสินค้า");
            }
            else
            {
                script = string.Format("alert('{0}');", "Please select product.");
            }
            Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", script, true);
            return;
        }

        isNewTB = false;
        // rsProd limits the sales query to its product IDs; the labels for the heading are built
        // from the day, month and year parts saved in Session above.
        rs = getNewSaleReportByProductData(startDate, endDate, shopId, rsProd);
        createSaleReportByProductTable(isExport, rsGroup, rsDept, rsProd, rs, lang, page, util.convertFullDate(lang, Session["day"].ToString(), Session["month"].ToString(), Session["year"].ToString(), " "), util.convertFullDate(lang, Session["dayTo"].ToString(), Session["monthTo"].ToString(), Session["yearTo"].ToString(), " "), shopName, isNewTB);

    }

    /// <summary>
    /// Changing the shop reloads the whole cascade without a shop filter, which drops all ticks in
    /// the three lists.
    /// </summary>
    protected void ddListShop_SelectedIndexChanged(object sender, EventArgs e)
    {
        createChkListProductGroup("-1");
    }

    /// <summary>
    /// Reloads products for the ticked departments using an escaped quoted list; unticking all
    /// departments empties the product list.
    /// </summary>
    protected void chkListCategory_SelectedIndexChanged(object sender, EventArgs e)
    {
        string productDept = "";

        int row = 0;
        for (int i = 0; i < chkListCategory.Items.Count; i++)
        {
            if (chkListCategory.Items[i].Selected == true)
            {

                row++;
                if (row != 1)
                {
                    productDept += ",";
                }
                productDept += "'" + MySqlHelper.EscapeString(chkListCategory.Items[i].Value) + "'";
            }
        }

        if (productDept == "")
        {
            chkListProduct.Items.Clear();
        }
        else
        {
            createChkListProduct(productDept);
        }
    }

    /// <summary>
    /// Rebuilds departments, and through them products, from the ticked groups.
    /// </summary>
    protected void chkListGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        string productGroup = "";

        int row = 0;
        for (int i = 0; i < chkListGroup.Items.Count; i++)
        {
            if (chkListGroup.Items[i].Selected == true)
            {

                row++;
                if (row != 1)
                {
                    productGroup += ",";
                }
                productGroup += "'" + MySqlHelper.EscapeString(chkListGroup.Items[i].Value) + "'";
            }
        }

        // Unticking every group clears the departments and the products under them.
        if (productGroup == "")
        {
            chkListCategory.Items.Clear();
            chkListProduct.Items.Clear();
        }
        else
        {
            createChkListProductDept(productGroup);
        }
    }

    /// <summary>
    /// Same run as the report button, but the HTML goes to an Excel download instead of the page.
    /// </summary>
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        int page = 1;
        bool isExport = true;
        btnClick(isExport, page);
    }
    /// <summary>
    /// These visibility settings match the ones Page_Load restores for month mode.
    /// </summary>
    protected void radioMonth_CheckedChanged(object sender, EventArgs e)
    {
        ddListDay.Visible = false;
        ddListMonth.Visible = true;
        ddListYear.Visible = true;
        toPeriod.Visible = false;
    }
    /// <summary>
    /// Year mode shows only the year drop-down.
    /// </summary>
    protected void radioYear_CheckedChanged(object sender, EventArgs e)
    {
        ddListDay.Visible = false;
        ddListMonth.Visible = false;
        ddListYear.Visible = true;
        toPeriod.Visible = false;
    }
    /// <summary>
    /// Period mode shows the day drop-down and the "to" block for an end date.
    /// </summary>
    protected void radioPeriod_CheckedChanged(object sender, EventArgs e)
    {
        ddListDay.Visible = true;
        ddListMonth.Visible = true;
        ddListYear.Visible = true;
        toPeriod.Visible = true;
    }
    /// <summary>
    /// One shop uses the single-shop generator. "All Shop" passes every reportable shop so the
    /// all-shop generator can break results down by shop.
    /// </summary>
    protected void createSaleReportByProductTable(bool isExport, DataTable rsGroup, DataTable rsDept, DataTable rsProduct, DataTable rs, int lang, int page, string paramStart, string paramEnd, string shopName, bool isNewTB)
    {
        string outputStr = "";
        DataTable rsShop = new DataTable();

        if (ddListShop.SelectedValue != "-1")
        {
            outputStr = generate.createNewSaleReportByProductTable(isExport, rsGroup, rsDept, rsProduct, rs, lang, page, paramStart, paramEnd, shopName, isNewTB);
        }
        else
        {
            rsShop = getProductLevelData("-1");
            outputStr = generate.createAllNewSaleReportByProductTable(isExport, rsShop, rsGroup, rsDept, rsProduct, rs, lang, page, paramStart, paramEnd, shopName, isNewTB);
        }

        // The export link appears only after a run produces output; Page_Load hides it again on
        // the next request.
        if (outputStr != "")
        {
            LinkButton1.Visible = true;
        }

        if (!isExport)
        {
            showReport.InnerHtml = outputStr;
        }
        else
        {
            // InvariantCulture makes the timestamp in the file name use the Gregorian calendar,
            // whatever the current thread culture is.
            util.exportToExcel(outputStr, "NewSaleReportByProduct_" + DateTime.Now.ToString("ddMMyyyyHHmmss", CultureInfo.InvariantCulture) + ".xls");
        }
    }

    /// <summary>
    /// "-1" returns every undeleted shop with isshop and showinreport set. Any other value limits
    /// the result to that single escaped, quoted ID.
    /// </summary>
    protected DataTable getProductLevelData(string shopId)
    {
        string sql = "SELECT * FROM productlevel WHERE deleted=0 AND isshop = 1 AND showinreport = 1";
        DataTable dt = new DataTable();

        if (shopId != "-1")
        {
            sql += "\r\n AND ProductLevelID IN('" + MySqlHelper.EscapeString(shopId) + "')";
        }

        dt = db.List(sql, conn);
        return dt;
    }

    /// <summary>
    /// groupId goes into IN(...) as given, so it must already be a quoted or numeric comma list;
    /// "-1" means no filter.
    /// </summary>
    protected DataTable getProductGroupData(string groupId)
    {
        string sql = "SELECT * FROM productgroup WHERE deleted=0";
        DataTable dt = new DataTable();

        if (groupId != "-1")
        {
            sql += "\r\n AND ProductGroupID IN(" + groupId + ")";
        }

        dt = db.List(sql, conn);
        return dt;
    }

    /// <summary>
    /// Same "-1" no-filter rule as getProductGroupData, for departments.
    /// </summary>
    protected DataTable getProductDeptData(string deptId)
    {
        string sql = "SELECT * FROM productdept WHERE deleted = 0";
        DataTable dt = new DataTable();

        if (deptId != "-1")
        {
            sql += "\r\n AND ProductDeptID IN(" + deptId + ")";
        }

        dt = db.List(sql, conn);
        return dt;
    }

    /// <summary>
    /// Here an empty string, not "-1", means no filter; with "" every undeleted department is
    /// returned.
    /// </summary>
    protected DataTable getProductDeptDataFromGroup(string groupId)
    {
        string sql = "SELECT * FROM productdept WHERE deleted = 0";
        DataTable dt = new DataTable();

        if (groupId != "")
        {
            sql += "\r\n AND ProductGroupID IN(" + groupId + ")";
        }

        dt = db.List(sql, conn);
        return dt;
    }

    /// <summary>
    /// "-1" means all undeleted products; otherwise the list is used in IN(...) as given.
    /// </summary>
    protected DataTable getProductData(string productId)
    {
        string sql = "SELECT * FROM products WHERE deleted = 0";
        DataTable dt = new DataTable();

        if (productId != "-1")
        {
            sql += "\r\n AND ProductID IN(" + productId + ")";
        }

        dt = db.List(sql, conn);
        return dt;
    }

    /// <summary>
    /// An empty deptId returns every undeleted product.
    /// </summary>
    protected DataTable getProductDataFromDept(string deptId)
    {
        string sql = "SELECT * FROM products WHERE deleted = 0";
        DataTable dt = new DataTable();

        if (deptId != "")
        {
            sql += "\r\n AND ProductDeptID IN(" + deptId + ")";
        }

        dt = db.List(sql, conn);
        return dt;
    }

    /// <summary>
    /// Products have no group column, so the join through productdept applies the group filter.
    /// SELECT * returns the columns of both tables, and an empty groupId means no filter.
    /// </summary>
    protected DataTable getProductDataFromGroup(string groupId)
    {
        string sql = "SELECT *";
        sql += "\r\n FROM products AS p";
        sql += "\r\n JOIN productdept AS pd ON(p.ProductDeptID=pd.ProductDeptID)";
        sql += "\r\n WHERE p.deleted=0";

        DataTable dt = new DataTable();

        if (groupId != "")
        {
            sql += "\r\n AND pd.ProductGroupID IN(" + groupId + ")";
        }

        dt = db.List(sql, conn);
        return dt;
    }

    /// <summary>
    /// Sums sales per product, date, shop, price and set type from two sources combined by UNION.
    /// The first half reads order lines with their discount details. The second half reads comment
    /// lines, counting an Amount of 0 as 1. UNION also drops rows that are identical in every
    /// column.
    /// </summary>
    protected DataTable getSaleReportByProductData(string startDate, string endDate, string shopId, DataTable rsProduct)
    {
        string sql = "";
        string productList = "";
        int row = 0;
        DataTable rs = new DataTable();

        sql = "SELECT * FROM";
        sql += "\r\n (";
        sql += "\r\n SELECT pd.ProductGroupID,p.ProductDeptID,p.ProductID,p.ProductName,ot.SaleDate,ot.ShopID,od.Price AS ProductPrice,od.ProductSetType,SUM(od.Amount) AS Amount,SUM(odd.SalePrice) AS TotalPrice,(SUM(odd.TotalRetailPrice-odd.SalePrice)) AS DiscountPrice,SUM(odd.TotalRetailPrice) AS NetPrice";
        sql += "\r\n FROM ordertransaction AS ot";
        sql += "\r\n JOIN orderdetail AS od ON(ot.TransactionID=od.TransactionID AND ot.ComputerID=od.ComputerID AND od.ProductSetType NOT IN(-1,-3,14,16))";
        sql += "\r\n JOIN orderdiscountdetail AS odd ON(od.OrderDetailID=odd.OrderDetailID AND od.TransactionID=odd.TransactionID AND od.ComputerID=odd.ComputerID AND od.ProductID=odd.FoodID)";
        sql += "\r\n LEFT JOIN products AS p ON(od.ProductID=p.ProductID)";
        sql += "\r\n JOIN productdept AS pd ON(p.ProductDeptID=pd.ProductDeptID)";
        sql += "\r\n WHERE 1=1";
        sql += "\r\n AND ot.Deleted = 0";
        // Only the first half filters on ReceiptID and TransactionStatusID; the second half checks
        // only Deleted.
        sql += "\r\n AND ot.ReceiptID > 0";
        sql += "\r\n AND ot.TransactionStatusID = 2";

        if (startDate != "")
        {
            sql += "\r\n AND ot.SaleDate >= '" + startDate + "'";
        }

        if (endDate != "")
        {
            sql += "\r\n AND ot.SaleDate <= '" + endDate + "'";
        }

        if (shopId != "-1")
        {
            sql += "\r\n AND ot.ShopID = '" + MySqlHelper.EscapeString(shopId) + "'";
        }

        // An empty product table adds no product filter, so every product's sales are included.
        if (rsProduct.Rows.Count > 0)
        {
            for (int i = 0; i < rsProduct.Rows.Count; i++)
            {
                row++;
                if (row != 1)
                {
                    productList += ",";
                }
                productList += rsProduct.Rows[i]["ProductID"].ToString();
            }

            sql += "\r\n AND p.ProductID IN(" + productList + ")";
        }


        sql += "\r\n GROUP BY pd.ProductGroupID,p.ProductDeptID,p.ProductID,p.ProductName,ot.SaleDate,ot.ShopID,od.Price,od.ProductSetType";

        sql += "\r\n UNION";

        sql += "\r\n SELECT pd.ProductGroupID,p.ProductDeptID,p.ProductID,p.ProductName,ot.SaleDate,ot.ShopID,odd.SalePrice AS ProductPrice,0 AS ProductSetType,SUM(CASE WHEN ocd.Amount=0 THEN 1 ELSE ocd.Amount END) AS Amount,SUM(odd.SalePrice) AS TotalPrice,(SUM(odd.TotalRetailPrice-odd.SalePrice)) AS DiscountPrice,SUM(odd.TotalRetailPrice) AS NetPrice";
        sql += "\r\n FROM ordertransaction AS ot";
        sql += "\r\n LEFT JOIN ordercommentdetail AS ocd ON(ot.TransactionID=ocd.TransactionID AND ot.ComputerID=ocd.ComputerID)";
        sql += "\r\n LEFT JOIN orderdiscountdetail AS odd ON(ocd.OrderDetailID=odd.OrderDetailID AND ocd.TransactionID=odd.TransactionID AND ocd.ComputerID=odd.ComputerID AND ocd.CommentID=odd.FoodID)";
        sql += "\r\n LEFT JOIN products AS p ON(ocd.CommentID=p.ProductID)";
        sql += "\r\n LEFT JOIN productdept AS pd ON(p.ProductDeptID=pd.ProductDeptID)";
        sql += "\r\n WHERE 1=1";
        sql += "\r\n AND ot.Deleted = 0";

       if (startDate != "")
        {
            sql += "\r\n AND ot.SaleDate >= '" + startDate + "'";
        }

        if (endDate != "")
        {
            sql += "\r\n AND ot.SaleDate <= '" + endDate + "'";
        }

        if (shopId != "-1")
        {
            sql += "\r\n AND ot.ShopID = '" + MySqlHelper.EscapeString(shopId) + "'";
        }
        // The list is rebuilt from scratch for the second half so the separators restart.
        productList = "";
        row = 0;
        if (rsProduct.Rows.Count > 0)
        {
            for (int i = 0; i < rsProduct.Rows.Count; i++)
            {
                row++;
                if (row != 1)
                {
                    productList += ",";
                }
                productList += rsProduct.Rows[i]["ProductID"].ToString();
            }

            sql += "\r\n AND p.ProductID IN(" + productList + ")";
        }

        sql += "\r\n GROUP BY pd.ProductGroupID,p.ProductDeptID,p.ProductID,p.ProductName,ot.SaleDate,ot.ShopID,odd.SalePrice,ProductSetType";
        sql += "\r\n ) AS temp";
        // Sorting by name, then set type descending, then shop and date keeps each product's rows
        // together for the table generator.
        sql += "\r\n ORDER BY temp.ProductName ASC,temp.ProductSetType DESC,temp.ShopID ASC,temp.SaleDate ASC";
       
        rs = db.List(sql, conn);
        return rs;
    }

    /// <summary>
    /// Reads the report data from summary_productreport. It adds the list price whose FromDate to
    /// ToDate range covers each sale date, and sums amount, sale, discount and net values per
    /// product, date, shop, price and set type.
    /// </summary>
    protected DataTable getNewSaleReportByProductData(string startDate, string endDate, string shopId, DataTable rsProduct)
    {
        string sql = "";
        string productList = "";
        int row = 0;
        DataTable rs = new DataTable();

        sql = "SELECT  s.ProductGroupCode,s.ProductDeptCode,s.ProductID,s.ProductName,s.SaleDate,s.ShopID,s.ProductSetType,";
        sql += "\r\n pp.ProductPrice,";
        sql += "\r\n SUM(s.Amount) AS Amount,SUM(s.SalePrice) AS TotalPrice,(SUM(s.TotalRetailPrice-s.SalePrice)) AS DiscountPrice,SUM(s.TotalRetailPrice) AS NetPrice";
        sql += "\r\n FROM summary_productreport AS s";
        // LEFT JOIN keeps sales with no covering price row; their ProductPrice is null. Sales
        // covered by more than one range fall into one group per price.
        sql += "\r\n LEFT JOIN productprice AS pp ON(pp.ProductID = s.ProductID AND pp.FromDate <= s.SaleDate AND pp.ToDate >= s.SaleDate)";
        sql += "\r\n WHERE 1=1";        
        // These are the same set-type exclusions and status filter used in the first half of
        // getSaleReportByProductData.
        sql += "\r\n AND s.ProductSetType NOT IN(-1,-3,14,16)";
        sql += "\r\n AND s.TransactionStatusID = 2";
        
        if (startDate != "")
        {
            sql += "\r\n AND s.SaleDate >= '" + startDate + "'";
        }

        if (endDate != "")
        {
            sql += "\r\n AND s.SaleDate <= '" + endDate + "'";
        }

        if (shopId != "-1")
        {
            sql += "\r\n AND s.ShopID = '" + MySqlHelper.EscapeString(shopId) + "'";
        }

        // rsProd from btnClick sets the product scope; if it has no rows, no product filter is
        // added.
        if (rsProduct.Rows.Count > 0)
        {
            for (int i = 0; i < rsProduct.Rows.Count; i++)
            {
                row++;
                if (row != 1)
                {
                    productList += ",";
                }
                productList += rsProduct.Rows[i]["ProductID"].ToString();
            }

            sql += "\r\n AND s.ProductID IN(" + productList + ")";
        }


        sql += "\r\n GROUP BY s.ProductGroupCode,s.ProductDeptCode,s.ProductID,s.ProductName,s.SaleDate,s.ShopID,pp.ProductPrice,s.ProductSetType";
        // The ordering matches getSaleReportByProductData, so either result has the row order the
        // table generator receives.
        sql += "\r\n ORDER BY s.ProductName ASC,s.ProductSetType DESC,s.ShopID ASC,s.SaleDate ASC";
                
        rs = db.List(sql, conn);
        return rs;
    }




}
