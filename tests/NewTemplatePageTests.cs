/*
 * Checks the blank new-template page, and how it behaves when the HQ database can't be reached,
 * both driven over HTTP through PageClient.
 */
using Xunit;

public class NewTemplatePageTests
{
    [Fact]
    public void NewTemplateShowsTypesVendorGroupsAndOnlyCreate()
    {
        PageClient.Seed();
        var page = new PageClient().Get("DocumentTemplate_New.aspx?x=1" + PageClient.Staff);

        Assert.Equal(new[] { "Select:", "Purchase Order", "Transfer Request", "Purchase Order (Direct)" }, page.Options("ddlDocumentType"));
        Assert.Contains("Test Fresh Goods", page.Options("ddlVendorGroup"));
        Assert.Equal(new[] { "-- Select --" }, page.Options("ddlVendor"));
        // -1 is the unselected value of the date drop-downs.
        Assert.Equal("-1", page.Value("RdoFromDate_DdlDay"));
        Assert.Equal("-1", page.Value("RdoToDate_DdlYear"));
        Assert.Equal("-", page.Text("lbDocumentStatus"));
        Assert.Equal("", page.Text("msgResponse"));
        // Only the create button is enabled before a template exists; save, approve and cancel all
        // need a stored one.
        Assert.False(page.Disabled("btnCreateDocument"));
        Assert.True(page.Disabled("btnSave") && page.Disabled("btnAppove") && page.Disabled("btnCancelDocment"));
    }

    [Fact]
    public void HqUnreachableShowsMessageAndNoButtonChangesTheDatabase()
    {
        PageClient.Seed();
        PageClient.Sql("REPLACE INTO documenttemplate (templateid, templateshopid, documenttypeid, templatecode, templatestatus) VALUES (9001, 1, 10, 'HQ-OPEN', 1);");
        // Locking the hq MariaDB account makes the page's HQ connection fail. The finally block
        // unlocks it so the tests that follow, which run one at a time, see a working database.
        PageClient.Sql("ALTER USER 'hq'@'127.0.0.1' ACCOUNT LOCK;");
        try
        {
            // The row count and the status sum together show that neither create nor cancel wrote
            // anything.
            var before = PageClient.Sql("SELECT COUNT(*), SUM(templatestatus) FROM documenttemplate;");
            var page = new PageClient().Get("DocumentTemplate_New.aspx?x=1" + PageClient.Staff);
            Assert.Contains("Cannot connect to the HQ database", page.Text("msgResponse"));

            page.Post("btnCreateDocument", ("ddlDocumentType", "10"), ("txtTemplateCode", "HQ-DOWN"));
            Assert.Contains("Cannot connect to the HQ database", page.Text("msgResponse"));

            page.Get("DocumentTemplate_New.aspx?Action=2&DocumentID=9001&DocumentShopID=1" + PageClient.Staff).Post("btnCancelDocment");
            Assert.Equal(before, PageClient.Sql("SELECT COUNT(*), SUM(templatestatus) FROM documenttemplate;"));
        }
        finally
        {
            PageClient.Sql("ALTER USER 'hq'@'127.0.0.1' ACCOUNT UNLOCK;");
        }
    }
}
