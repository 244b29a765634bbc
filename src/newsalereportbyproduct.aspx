<%@ Page Language="C#" AutoEventWireup="true" Inherits="Reports_newSummarySaleReport" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Sale report by Product</title>
    <style type="text/css">
        .columnHeader { background-color: <%= columnHeaderColor %>; color: #FFFFFF; }
        .summary { background-color: <%= summaryColor %>; }
        .checkList { height: 160px; width: 320px; overflow: auto; border: 1px solid #CCCCCC; }
    </style>
    <script type="text/javascript">
        // Ticks or unticks every box of a check list, then asks the page to list or to clear the
        // lists that depend on it.
        function checkAll(listId, checked, listTarget, clearTarget) {
            var boxes = document.getElementById(listId).getElementsByTagName('input');
            for (var i = 0; i < boxes.length; i++) {
                boxes[i].checked = checked;
            }
            __doPostBack(checked ? listTarget : clearTarget, '');
        }
    </script>
</head>
<body>
    <form id="frmNewSaleReportByDept" runat="server">
        <h3><asp:Label ID="Label1" runat="server" /></h3>
        <div>
            <asp:Label ID="Label2" runat="server" />
            <asp:RadioButton ID="radioMonth" runat="server" GroupName="periodType" AutoPostBack="true" OnCheckedChanged="radioMonth_CheckedChanged" />
            <asp:RadioButton ID="radioYear" runat="server" GroupName="periodType" AutoPostBack="true" OnCheckedChanged="radioYear_CheckedChanged" />
            <asp:RadioButton ID="radioPeriod" runat="server" GroupName="periodType" AutoPostBack="true" OnCheckedChanged="radioPeriod_CheckedChanged" />
        </div>
        <div>
            <asp:DropDownList ID="ddListDay" runat="server" />
            <asp:DropDownList ID="ddListMonth" runat="server" />
            <asp:DropDownList ID="ddListYear" runat="server" />
            <span id="toPeriod" runat="server">-
                <asp:DropDownList ID="ddListDayTo" runat="server" />
                <asp:DropDownList ID="ddListMonthTo" runat="server" />
                <asp:DropDownList ID="ddListYearTo" runat="server" />
            </span>
        </div>
        <div>
            <asp:Label ID="Label3" runat="server" />
            <asp:DropDownList ID="ddListShop" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddListShop_SelectedIndexChanged" />
        </div>
        <table>
            <tr>
                <td>
                    <asp:Label ID="Label4" runat="server" />
                    <input type="checkbox" id="chkAllGroup" runat="server" title="All" onclick="checkAll('chkListGroup', this.checked, 'ListAllProductDept', 'ClearAllProductDept')" />
                    <asp:Panel ID="panelGroup" runat="server" CssClass="checkList">
                        <asp:CheckBoxList ID="chkListGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="chkListGroup_SelectedIndexChanged" />
                    </asp:Panel>
                </td>
                <td>
                    <asp:Label ID="Label5" runat="server" />
                    <input type="checkbox" id="chkAllCategory" runat="server" title="All" onclick="checkAll('chkListCategory', this.checked, 'ListAllProduct', 'ClearAllProduct')" />
                    <asp:Panel ID="panelCategory" runat="server" CssClass="checkList">
                        <asp:CheckBoxList ID="chkListCategory" runat="server" AutoPostBack="true" OnSelectedIndexChanged="chkListCategory_SelectedIndexChanged" />
                    </asp:Panel>
                </td>
                <td>
                    <asp:Label ID="Label6" runat="server" />
                    <asp:Panel ID="panelProduct" runat="server" CssClass="checkList">
                        <asp:CheckBoxList ID="chkListProduct" runat="server" />
                    </asp:Panel>
                </td>
            </tr>
        </table>
        <div>
            <asp:Button ID="btnReport" runat="server" OnClick="btnReport_Click" />
            <asp:LinkButton ID="LinkButton1" runat="server" OnClick="LinkButton1_Click">Export to Excel</asp:LinkButton>
        </div>
        <div id="showReport" runat="server"></div>
        <asp:Label ID="lbError" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
