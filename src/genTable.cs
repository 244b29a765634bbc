using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;

namespace ClsGenTable
{
    /// <summary>
    /// Draws the sales-by-product report as HTML: groups, then their departments, then a line for
    /// each product and price, with a subtotal for each department and group and a grand total.
    /// </summary>
    public class genTable
    {
        // Product lines on one page of the report; an export has every line on one page.
        const int linesPerPage = 20;

        /// <summary>
        /// One heading of the report (a shop, group or department) with what it holds, or one product
        /// line. First and Count are the numbers of its product lines across the whole report.
        /// </summary>
        class Node
        {
            public string Name;
            public object Price;
            public decimal[] Sums = new decimal[4];
            public List<Node> Children = new List<Node>();
            public int First;
            public int Count;
        }

        static readonly string[] sumColumns = { "Amount", "TotalPrice", "DiscountPrice", "NetPrice" };

        public string createNewSaleReportByProductTable(bool isExport, DataTable rsGroup, DataTable rsDept, DataTable rsProduct, DataTable rs, int lang, int page, string paramStart, string paramEnd, string shopName, bool isNewTB)
        {
            Node report = createShopNode(null, rs.Select(), rsGroup, rsDept, rsProduct);
            return createReport(isExport, report, lang, page, paramStart, paramEnd, shopName);
        }

        /// <summary>
        /// "All Shop": the table once for each shop of rsShop that has rows in rs, then a grand
        /// total over all of them.
        /// </summary>
        public string createAllNewSaleReportByProductTable(bool isExport, DataTable rsShop, DataTable rsGroup, DataTable rsDept, DataTable rsProduct, DataTable rs, int lang, int page, string paramStart, string paramEnd, string shopName, bool isNewTB)
        {
            Node report = new Node();
            foreach (DataRow shop in rsShop.Rows)
            {
                DataRow[] rows = Array.FindAll(rs.Select(), r => r["ShopID"].ToString() == shop["ProductLevelID"].ToString());
                addChild(report, createShopNode(shop["ProductLevelName"].ToString(), rows, rsGroup, rsDept, rsProduct));
            }
            return createReport(isExport, sumChildren(report), lang, page, paramStart, paramEnd, shopName);
        }

        Node createShopNode(string shopName, DataRow[] rows, DataTable rsGroup, DataTable rsDept, DataTable rsProduct)
        {
            Node shop = new Node { Name = shopName };
            foreach (DataRow group in rsGroup.Rows)
            {
                Node groupNode = new Node { Name = group["ProductGroupName"].ToString() };
                foreach (DataRow dept in rsDept.Rows)
                {
                    if (dept["ProductGroupID"].ToString() != group["ProductGroupID"].ToString())
                        continue;

                    Node deptNode = new Node { Name = dept["ProductDeptName"].ToString() };
                    foreach (DataRow product in rsProduct.Rows)
                    {
                        if (product["ProductDeptID"].ToString() != dept["ProductDeptID"].ToString())
                            continue;

                        // One line for each price the product was sold at, in the order of rs.
                        Dictionary<string, Node> lines = new Dictionary<string, Node>();
                        foreach (DataRow row in rows)
                        {
                            if (row["ProductID"].ToString() != product["ProductID"].ToString())
                                continue;

                            string price = row["ProductPrice"].ToString();
                            if (!lines.ContainsKey(price))
                            {
                                lines[price] = new Node { Name = product["ProductName"].ToString(), Price = row["ProductPrice"], Count = 1 };
                                deptNode.Children.Add(lines[price]);
                            }
                            for (int i = 0; i < sumColumns.Length; i++)
                            {
                                lines[price].Sums[i] += row[sumColumns[i]] == DBNull.Value ? 0 : Convert.ToDecimal(row[sumColumns[i]]);
                            }
                        }
                    }
                    addChild(groupNode, sumChildren(deptNode));
                }
                addChild(shop, sumChildren(groupNode));
            }
            return sumChildren(shop);
        }

        static Node sumChildren(Node node)
        {
            foreach (Node child in node.Children)
            {
                node.Count += child.Count;
                for (int i = 0; i < node.Sums.Length; i++)
                {
                    node.Sums[i] += child.Sums[i];
                }
            }
            return node;
        }

        // Only a heading that has product lines is shown.
        static void addChild(Node parent, Node child)
        {
            if (child.Count > 0)
                parent.Children.Add(child);
        }

        static int numberLines(Node node, int first)
        {
            node.First = first;
            if (node.Children.Count == 0)
                return first + 1;

            foreach (Node child in node.Children)
            {
                first = numberLines(child, first);
            }
            return first;
        }

        string createReport(bool isExport, Node report, int lang, int page, string paramStart, string paramEnd, string shopName)
        {
            if (report.Count == 0)
                return "";

            numberLines(report, 0);
            int pages = (report.Count + linesPerPage - 1) / linesPerPage;
            int first = isExport ? 0 : (page - 1) * linesPerPage;
            int last = isExport ? report.Count : page * linesPerPage;

            StringBuilder html = new StringBuilder();
            html.Append("<div class='reportTitle'><b>" + (lang == 2 ? "รายงานการขายตามสินค้า" : "Sale report by Product") + "</b></div>");
            html.Append("<div>" + HttpUtility.HtmlEncode(shopName) + "</div>");
            html.Append("<div>" + HttpUtility.HtmlEncode(paramStart) + " - " + HttpUtility.HtmlEncode(paramEnd) + "</div>");
            html.Append("<table class='reportTable' border='1' cellpadding='3' cellspacing='0'>");
            html.Append("<tr class='columnHeader'>");
            foreach (string column in lang == 2
                ? new[] { "สินค้า", "ราคา", "จำนวน", "ราคารวม", "ส่วนลด", "ราคาสุทธิ" }
                : new[] { "Product", "Price", "Amount", "Total Price", "Discount", "Net Price" })
            {
                html.Append("<th>" + column + "</th>");
            }
            html.Append("</tr>");
            appendRows(html, report, lang, first, last);
            html.Append("</table>");

            if (!isExport && pages > 1)
            {
                html.Append("<div class='paging'>");
                for (int i = 1; i <= pages; i++)
                {
                    html.Append(i == page ? " <b>" + i + "</b>" : " <a href='?page=" + i + "'>" + i + "</a>");
                }
                html.Append("</div>");
            }
            return html.ToString();
        }

        /// <summary>
        /// Draws the rows of the lines numbered first to last - 1: a heading where a shop, group or
        /// department has a line among them, and its total where its last line is among them. The
        /// report itself has no heading, and its total is the grand total.
        /// </summary>
        static void appendRows(StringBuilder html, Node node, int lang, int first, int last)
        {
            if (node.First + node.Count <= first || node.First >= last)
                return;

            if (node.Children.Count == 0)
            {
                html.Append("<tr><td>" + HttpUtility.HtmlEncode(node.Name) + "</td><td align='right'>" + (node.Price == DBNull.Value ? "" : formatNumber(node.Price, "#,##0.00")) + "</td>");
                appendSums(html, node);
                return;
            }

            if (node.Name != null)
                html.Append("<tr><td colspan='6'><b>" + HttpUtility.HtmlEncode(node.Name) + "</b></td></tr>");

            foreach (Node child in node.Children)
            {
                appendRows(html, child, lang, first, last);
            }

            if (node.First + node.Count <= last)
            {
                string label = node.Name == null ? (lang == 2 ? "รวมทั้งหมด" : "Grand Total") : (lang == 2 ? "รวม " : "Total ") + HttpUtility.HtmlEncode(node.Name);
                html.Append("<tr class='summary'><td><b>" + label + "</b></td><td></td>");
                appendSums(html, node);
            }
        }

        static void appendSums(StringBuilder html, Node node)
        {
            html.Append("<td align='right'>" + formatNumber(node.Sums[0], "#,##0.##") + "</td>");
            for (int i = 1; i < node.Sums.Length; i++)
            {
                html.Append("<td align='right'>" + formatNumber(node.Sums[i], "#,##0.00") + "</td>");
            }
            html.Append("</tr>");
        }

        static string formatNumber(object value, string format)
        {
            return Convert.ToDecimal(value).ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
