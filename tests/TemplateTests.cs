/*
 * Covers the template header: creating both kinds of template, opening a stored one, filling
 * vendors by group, saving, cancelling, and which buttons each staff member gets. Each test posts
 * through PageClient and then reads the documenttemplate row back with Sql to check what was
 * stored. TemplateID recovers the id that a create or save redirected to.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class TemplateTests
{
    private static PageClient NewPage()
    {
        PageClient.Seed();
        return new PageClient().Get("DocumentTemplate_New.aspx?x=1" + PageClient.Staff);
    }

    private static string Open(int templateID)
    {
        // Callers append staff and language, so one test can reopen the same template as different
        // staff or in another language.
        return "DocumentTemplate_New.aspx?Action=2&DocumentID=" + templateID + "&DocumentShopID=1";
    }

    private static int TemplateID(PageClient page)
    {
        // Anchored at the end, so the redirect must land on the opened template followed by
        // exactly the staff query; a failure reports the URL.
        var m = Regex.Match(page.Url, "Action=2&DocumentID=(\\d+)&DocumentShopID=1&StaffID=901&LangID=1$");
        Assert.True(m.Success, page.Url);
        return int.Parse(m.Groups[1].Value);
    }

    [Fact]
    public void CreateTemplateWithoutPricesStoresHeaderAndOpensIt()
    {
        // Type 10 is stored with lockeditamount 0, unlike the purchase-order template created in
        // the next test.
        var page = NewPage().Post("btnCreateDocument", ("ddlDocumentType", "10"), ("txtTemplateCode", "TR-01"), ("txtTemplateName", "Weekly transfer"), ("txtNote", "Kitchen"));

        int id = TemplateID(page);
        Assert.Equal("10\tTR-01\tWeekly transfer\tKitchen\t1\t901\t0", PageClient.Sql("SELECT documenttypeid, templatecode, templatename, templatenote, templatestatus, insertstaffid, lockeditamount FROM documenttemplate WHERE templateid=" + id + " AND templateshopid=1;"));
        Assert.Equal("TR-01", page.Value("txtTemplateCode"));
    }

    [Fact]
    public void CreatePurchaseOrderTemplateStoresVendorDatesAndLocks()
    {
        // Group and vendor are posted as separate autopostbacks because the vendor list is filled
        // only after a group is chosen.
        var page = NewPage().Post("ddlVendorGroup", ("ddlVendorGroup", "901"));
        page.Post("ddlVendor", ("ddlVendor", "902"));
        // The chosen from date is stored while the unselected to date stays NULL, and a
        // purchase-order create sets all four lock columns to 1.
        page.Post("btnCreateDocument", ("ddlDocumentType", "1"), ("txtTemplateCode", "PO-01"), ("ddlvendorvattype", "2"),
            ("RdoFromDate_DdlDay", "5"), ("RdoFromDate_DdlMonth", "1"), ("RdoFromDate_DdlYear", "2026"));

        int id = TemplateID(page);
        Assert.Equal("1\tPO-01\t902\t2\t2026-01-05\tNULL\t1\t1\t1\t1", PageClient.Sql("SELECT documenttypeid, templatecode, vendorid, defaulttaxtype, fromdate, todate, lockeditamount, lockeditprice, lockeditvattype, lockaddnewdocdetail FROM documenttemplate WHERE templateid=" + id + " AND templateshopid=1;"));
    }

    [Fact]
    public void CreateWithThirtyFirstOfFebruaryAlertsAndStoresNothing()
    {
        // The count is taken before NewPage reseeds; seeding touches no templates.
        var before = PageClient.Sql("SELECT COUNT(*) FROM documenttemplate;");
        // The chosen day doesn't exist in that month, so the page raises a JavaScript alert and
        // inserts no row.
        var page = NewPage().Post("btnCreateDocument", ("ddlDocumentType", "1"), ("RdoFromDate_DdlDay", "31"), ("RdoFromDate_DdlMonth", "2"), ("RdoFromDate_DdlYear", "2026"));

        Assert.Contains("alert('!! ตรวจสอบการเลือกวันที่เริ่มต้นและวันที่สิ้นสุดใหม่อีกครั้ง')", page.Html);
        Assert.Equal(before, PageClient.Sql("SELECT COUNT(*) FROM documenttemplate;"));
    }

    [Fact]
    public void OpenTemplateShowsHeaderStatusFooterAndButtonsByPermission()
    {
        PageClient.Seed();
        PageClient.Sql("REPLACE INTO documenttemplate (templateid, templateshopid, documenttypeid, templatecode, templatename, templatenote, templatestatus, vendorid, fromdate, todate, insertstaffid) " +
                       "VALUES (9101, 1, 1, 'PO-OPEN', 'Fresh order', 'Mondays', 1, 901, '2026-03-01', '2026-12-31', 901);");
        var page = new PageClient().Get(Open(9101) + PageClient.Staff);

        // Opening fills every header field from the row, including the vendor's group and both
        // dates split into day, month and year drop-downs.
        Assert.Equal(new[] { "PO-OPEN", "Fresh order", "Mondays", "1", "901", "901", "2", "1", "3", "2026", "31", "12", "2026" },
            new[] { "txtTemplateCode", "txtTemplateName", "txtNote", "ddlDocumentType", "ddlVendorGroup", "ddlVendor", "ddlvendorvattype", "RdoFromDate_DdlDay", "RdoFromDate_DdlMonth", "RdoFromDate_DdlYear", "RdoToDate_DdlDay", "RdoToDate_DdlMonth", "RdoToDate_DdlYear" }.Select(page.Value));
        Assert.Equal("Saved", page.Text("lbDocumentStatus"));
        // The creator line comes from insertstaffid 901 joined to that staff member's seeded first
        // and last name.
        Assert.Contains("Created by: </span><span>Somchai  Jaidee</span>", page.Html);
        Assert.False(page.Disabled("btnSave") || page.Disabled("btnAppove") || page.Disabled("btnCancelDocment"));

        // Staff 902 differs from 901 only in one seeded flag; that staff member loses approve but
        // keeps cancel.
        page.Get(Open(9101) + "&StaffID=902&LangID=1");
        Assert.True(page.Disabled("btnAppove"));
        Assert.False(page.Disabled("btnCancelDocment"));

        // LangID 2 switches the status label and list texts to the second language.
        page.Get(Open(9101) + "&StaffID=901&LangID=2");
        Assert.Equal("บันทึก", page.Text("lbDocumentStatus"));
        Assert.Equal("ใบสั่งซื้อ", page.Options("ddlDocumentType")[1]);
    }

    [Fact]
    public void UnknownTemplateSaysItIsNotFound()
    {
        // 99999 has no row, so the page reports it and shows no status.
        var page = NewPage().Get(Open(99999) + PageClient.Staff);

        Assert.Equal("Document template not found.", page.Text("msgResponse"));
        Assert.Equal("-", page.Text("lbDocumentStatus"));
    }

    [Fact]
    public void VendorGroupListsItsVendorsAndVendorSelectsItsVat()
    {
        PageClient.Seed();
        PageClient.Sql("REPLACE INTO documenttemplate (templateid, templateshopid, documenttypeid, templatecode, templatestatus) VALUES (9102, 1, 1, 'PO-VENDOR', 1);");
        var page = new PageClient().Get(Open(9102) + PageClient.Staff);

        page.Post("ddlVendorGroup", ("ddlVendorGroup", "902"));
        // Changing the group refills the vendor list with that group's vendors only.
        Assert.Equal(new[] { "-- Select --", "Test Rice Mill" }, page.Options("ddlVendor"));
        page.Post("ddlVendorGroup", ("ddlVendorGroup", "901"));
        Assert.Equal(new[] { "-- Select --", "Test Farm Co", "Test Fishery" }, page.Options("ddlVendor"));
        page.Post("ddlVendor", ("ddlVendor", "901"));
        // Vendor 901 was seeded with 2 in its last column, and choosing it selects VAT type 2.
        Assert.Equal("2", page.Value("ddlvendorvattype"));
    }

    [Fact]
    public void SaveStoresChangedHeaderAndPurchaseOrderWithoutVendorAlerts()
    {
        PageClient.Seed();
        PageClient.Sql("REPLACE INTO documenttemplate (templateid, templateshopid, documenttypeid, templatecode, templatename, templatestatus, insertstaffid) VALUES (9103, 1, 1, 'PO-SAVE', 'Old name', 1, 901);");
        var page = new PageClient().Get(Open(9103) + PageClient.Staff);

        // A purchase-order template without a vendor can't be saved: an alert is shown, and the
        // name and updatestaffid stay unchanged.
        page.Post("btnSave", ("txtTemplateName", "No vendor"));
        Assert.Contains("alert('!! ตรวจสอบการเลือกผู้จัดจำหน่ายใหม่อีกครั้ง')", page.Html);
        Assert.Equal("Old name\t0", PageClient.Sql("SELECT templatename, updatestaffid FROM documenttemplate WHERE templateid=9103 AND templateshopid=1;"));

        // Reopening discards the rejected edit, and choosing group 901 fills ddlVendor so it can
        // take 902.
        page.Get(Open(9103) + PageClient.Staff).Post("ddlVendorGroup", ("ddlVendorGroup", "901"));
        page.Post("btnSave", ("txtTemplateName", "New name"), ("txtNote", "Fridays"), ("ddlVendor", "902"), ("ddlvendorvattype", "1"));
        Assert.Equal(9103, TemplateID(page));
        Assert.Equal("New name\tFridays\t902\t1\t901", PageClient.Sql("SELECT templatename, templatenote, vendorid, defaulttaxtype, updatestaffid FROM documenttemplate WHERE templateid=9103 AND templateshopid=1;"));
        Assert.Equal("New name", page.Value("txtTemplateName"));
        Assert.Contains("Updated by: </span><span>Somchai  Jaidee</span>", page.Html);
    }

    [Fact]
    public void CancelSetsStatus99AndClosesTheButtons()
    {
        PageClient.Seed();
        PageClient.Sql("REPLACE INTO documenttemplate (templateid, templateshopid, documenttypeid, templatecode, templatestatus) VALUES (9104, 1, 10, 'TR-CANCEL', 1);");
        var page = new PageClient().Get(Open(9104) + PageClient.Staff).Post("btnCancelDocment");

        // Cancelling records status 99 and the staff who cancelled, and afterwards no header
        // button stays enabled.
        Assert.Equal("99\t901", PageClient.Sql("SELECT templatestatus, cancelstaffid FROM documenttemplate WHERE templateid=9104 AND templateshopid=1;"));
        Assert.Equal("Cancelled", page.Text("lbDocumentStatus"));
        Assert.True(page.Disabled("btnSave") && page.Disabled("btnAppove") && page.Disabled("btnCancelDocment"));
    }
}
