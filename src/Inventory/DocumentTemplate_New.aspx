<%@ Page Language="C#" AutoEventWireup="true" Inherits="Inventory_DocumentTemplate_New" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Document Template</title>
    <style>
        body { font-family: sans-serif; font-size: 13px; }
        table.lines { border-collapse: collapse; width: 100%; }
        table.lines th, table.lines td { border: 1px solid #ccc; padding: 3px; }
        .row0 { background: #f4f4f4; }
    </style>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <asp:HiddenField ID="hdfDocumentID" runat="server" />
    <asp:HiddenField ID="hdfDocumentShopID" runat="server" />
    <asp:HiddenField ID="hdfIndexList" runat="server" />
    <asp:HiddenField ID="hdfMaterialID" runat="server" />
    <asp:HiddenField ID="hdfMaterialUnitID" runat="server" />
    <asp:HiddenField ID="hdfDocDetailID" runat="server" />
    <asp:HiddenField ID="UsePriceSetting" runat="server" />
    <h2>Document Template</h2>
    <table>
        <tr>
            <td>Document type</td><td><asp:DropDownList ID="ddlDocumentType" runat="server" /></td>
            <td>Status</td><td><asp:Label ID="lbDocumentStatus" runat="server" /></td>
        </tr>
        <tr>
            <td>Template code</td><td><asp:TextBox ID="txtTemplateCode" runat="server" /></td>
            <td>Template name</td><td><asp:TextBox ID="txtTemplateName" runat="server" /></td>
        </tr>
        <tr>
            <td>Vendor group</td><td><asp:DropDownList ID="ddlVendorGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlVendorGroup_SelectedIndexChanged" /></td>
            <td>Vendor</td>
            <td><asp:DropDownList ID="ddlVendor" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlVendor_SelectedIndexChanged" />
                <button id="btnSearchVendor" runat="server" type="button">...</button>
                <asp:DropDownList ID="ddlvendorvattype" runat="server">
                    <asp:ListItem Value="0" Text="No VAT" />
                    <asp:ListItem Value="1" Text="Include VAT" />
                    <asp:ListItem Value="2" Text="Exclude VAT" />
                </asp:DropDownList></td>
        </tr>
        <tr>
            <td>From date</td>
            <td><asp:DropDownList ID="RdoFromDate_DdlDay" runat="server" /><asp:DropDownList ID="RdoFromDate_DdlMonth" runat="server" /><asp:DropDownList ID="RdoFromDate_DdlYear" runat="server" /></td>
            <td>To date</td>
            <td><asp:DropDownList ID="RdoToDate_DdlDay" runat="server" /><asp:DropDownList ID="RdoToDate_DdlMonth" runat="server" /><asp:DropDownList ID="RdoToDate_DdlYear" runat="server" /></td>
        </tr>
        <tr>
            <td>Note</td><td colspan="3"><asp:TextBox ID="txtNote" runat="server" TextMode="MultiLine" Columns="60" /></td>
        </tr>
    </table>
    <p>
        <button id="btnCreateDocument" runat="server" onserverclick="btnCreateDocument_ServerClick">Create</button>
        <button id="btnSeachDocument" runat="server" onserverclick="btnSeachDocument_ServerClick">Search</button>
        <button id="btnSave" runat="server" onserverclick="btnSave_ServerClick">Save</button>
        <button id="btnAppove" runat="server" type="button">Approve</button>
        <button id="btnCancelDocment" runat="server" onserverclick="btnCancelDocment_ServerClick">Cancel</button>
        <button id="btnPrint" runat="server" type="button">Print</button>
        <button id="btnApplyToShop" runat="server" type="button">Apply to shop</button>
        <button id="btnBackToDocument" runat="server" type="button">Back to document</button>
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <button id="btnUpload" runat="server" type="button">Import supplier materials</button>
    </p>
    <p><asp:Label ID="msgResponse" runat="server" ForeColor="Red" /></p>
    <table class="lines">
        <thead>
            <tr>
                <th>#</th><th id="chk" runat="server"></th><th>Code</th><th>Supplier code</th><th>Material</th><th>Amount</th>
                <th id="thPricePerUnit" runat="server">Price/Unit</th><th>Unit</th><th id="thDiscount" runat="server">Discount</th>
                <th id="thVAT" runat="server">VAT</th><th id="thTotal" runat="server">Total</th><th>Delivery cost</th><th>Delivery cost 2</th><th>Order</th><th></th>
            </tr>
        </thead>
        <tbody>
            <asp:Literal ID="tr1" runat="server" />
            <tr id="trEdit" runat="server"><td colspan="15">Ordering: <asp:TextBox ID="txtOrder" runat="server" ReadOnly="true" Width="60" /></td></tr>
            <asp:Literal ID="tr2" runat="server" />
            <tr>
                <td></td>
                <td id="bts" runat="server"></td>
                <td><asp:TextBox ID="txtCode" runat="server" AutoPostBack="true" OnTextChanged="txtCode_TextChanged" Width="90" /></td>
                <td><asp:Label ID="lbSupplierCode" runat="server" /></td>
                <td><asp:Label ID="lbMaterialName" runat="server" /></td>
                <td><asp:TextBox ID="txtAmount" runat="server" AutoPostBack="true" OnTextChanged="txtAmount_TextChanged" Width="70" /></td>
                <td id="tdPricePerUnit" runat="server"><asp:TextBox ID="txtPricePerUnit" runat="server" Width="70" /></td>
                <td><asp:DropDownList ID="ddlUnit" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUnit_SelectedIndexChanged" /></td>
                <td id="tdtxtDiscount" runat="server"><asp:TextBox ID="txtDiscount" runat="server" Width="60" />
                    <asp:DropDownList ID="ddlDiscount" runat="server"><asp:ListItem Value="1" Text="Amount" /><asp:ListItem Value="2" Text="%" /></asp:DropDownList></td>
                <td id="tdddlVAT" runat="server"><asp:DropDownList ID="ddlVAT" runat="server">
                    <asp:ListItem Value="0" Text="N" /><asp:ListItem Value="1" Text="V" /><asp:ListItem Value="2" Text="E" /></asp:DropDownList></td>
                <td id="tdTotal" runat="server"><asp:Label ID="lbTotal" runat="server" /></td>
                <td><asp:TextBox ID="txtDeliveryCost" runat="server" Width="60" /></td>
                <td><asp:TextBox ID="txtDeliveryCost2" runat="server" Width="60" /></td>
                <td><asp:DropDownList ID="ddlorder" runat="server" /></td>
                <td>
                    <button id="btnSaveMaterial" runat="server" onserverclick="btnSaveMaterial_ServerClick">Save line</button>
                    <button id="btnCancelMaterial" runat="server" onserverclick="btnCancelMaterial_ServerClick">Cancel</button>
                    <button id="btnDelete" runat="server" onserverclick="btnDelete_ServerClick">Delete</button>
                </td>
            </tr>
            <%-- The open line's figure rows: ShowReport keeps them hidden on this page; the template's totals are below. --%>
            <tr id="trSubTotal" runat="server"><td colspan="15"></td></tr>
            <tr id="trDiscount" runat="server"><td colspan="15"></td></tr>
            <tr id="trNetPrice" runat="server"><td colspan="15"></td></tr>
            <tr id="trTotalVAT" runat="server"><td colspan="15"></td></tr>
            <tr id="trGrandTotal" runat="server"><td colspan="15"></td></tr>
        </tbody>
        <asp:Literal ID="ft" runat="server" />
    </table>
    <table style="margin-top: 8px;">
        <tr><td>Sub total</td><td style="text-align:right;"><asp:Label ID="lbSubTotal" runat="server" /></td></tr>
        <tr><td>Discount</td><td style="text-align:right;"><asp:Label ID="lbDiscount" runat="server" /></td></tr>
        <tr><td>Net price</td><td style="text-align:right;"><asp:Label ID="lbNetPrice" runat="server" /></td></tr>
        <tr><td>VAT</td><td style="text-align:right;"><asp:Label ID="lbTotalVAT" runat="server" /></td></tr>
        <tr><td>Grand total</td><td style="text-align:right;"><asp:Label ID="lbGrandTotal" runat="server" /></td></tr>
    </table>
</form>
<script>
    document.addEventListener('click', function (e) {
        if (e.target.classList.contains('chks_11')) {
            document.querySelectorAll('.chks_12').forEach(function (box) { box.checked = e.target.checked; });
        }
    });
</script>
</body>
</html>
