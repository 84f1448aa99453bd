/*
 * Exercises the material lines of a template end to end. Each test seeds data and opens a template
 * through PageClient. It then posts the entry row's fields and buttons, and checks both the
 * rendered page and the documenttemplatedetail rows read straight from the database. OpenTemplate
 * resets a template's header and clears its lines, and OpenApprovedTemplate adds two fixed lines
 * on top. Lines returns those rows in display order, so an expected table can be compared as one
 * tab-separated string. Each test uses its own template id, so rows from different tests never
 * meet.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LineTests
{
    /// <summary>
    /// Rewrites the header with REPLACE and deletes its lines first, so every run starts from the
    /// same empty template; the page is loaded after the SQL so it renders that state, and extra
    /// goes before the staff query to carry values such as a picked material.
    /// </summary>
    private static PageClient OpenTemplate(int templateID, int documentType, int status, string extra = "")
    {
        PageClient.Seed();
        PageClient.Sql("DELETE FROM documenttemplatedetail WHERE templateid=" + templateID + " AND templateshopid=1;" +
                       "REPLACE INTO documenttemplate (templateid, templateshopid, documenttypeid, templatecode, templatestatus, vendorid) VALUES (" + templateID + ", 1, " + documentType + ", 'LINES', " + status + ", 901);");
        return new PageClient().Get("DocumentTemplate_New.aspx?Action=2&DocumentID=" + templateID + "&DocumentShopID=1" + extra + PageClient.Staff);
    }

    /// <summary>Two lines: rice (Vattable, supplier code SUP-RICE) and oil (ExcludeVat, discount 5).</summary>
    private static PageClient OpenApprovedTemplate(int templateID)
    {
        // Status 2 with document type 1 gives the approved, priced template whose status and
        // totals the last test asserts.
        OpenTemplate(templateID, 1, 2);
        PageClient.Sql("INSERT INTO documenttemplatedetail (templatedetailid, templateid, templateshopid, productid, TemplateDetailOrdering, suppliermaterialcode, amount, unitid, priceperunit, discount, vattype, netprice) VALUES " +
                       "(1, " + templateID + ", 1, 901, 10, 'SUP-RICE', 2, 1, 250, 0, 1, 500), (2, " + templateID + ", 1, 902, 20, '', 1, 1, 45, 5, 2, 42.8);");
        return new PageClient().Get("DocumentTemplate_New.aspx?Action=2&DocumentID=" + templateID + "&DocumentShopID=1" + PageClient.Staff);
    }

    /// <summary>
    /// Columns come back in this fixed order, sorted by TemplateDetailOrdering and then id; no rows
    /// gives an empty string because Sql trims its output.
    /// </summary>
    private static string Lines(int templateID)
    {
        return PageClient.Sql("SELECT productid, amount, unitid, priceperunit, discount, vattype, netprice, deliverycost, deliverycost2, TemplateDetailOrdering FROM documenttemplatedetail " +
                              "WHERE templateid=" + templateID + " AND templateshopid=1 ORDER BY TemplateDetailOrdering, templatedetailid;");
    }

    [Fact]
    public void MaterialCodeFillsNameAmountUnitsAndPriceOrSaysNoData()
    {
        // Posting txtCode as the event target acts as the code box's autopostback; the defaults
        // shown come from T-RICE's Bag unit and its seeded price of 250.
        var page = OpenTemplate(9201, 1, 1).Post("txtCode", ("txtCode", "T-RICE"));

        Assert.Equal("Test Jasmine Rice", page.Text("lbMaterialName"));
        Assert.Equal("1.00", page.Value("txtAmount"));
        Assert.Equal(new[] { "Bag", "Kg" }, page.Options("ddlUnit"));
        Assert.Equal("1", page.Value("ddlUnit"));
        Assert.Equal("250.00", page.Value("txtPricePerUnit"));
        Assert.False(page.Disabled("btnSaveMaterial"));

        // An unknown code must show the red No Data label and disable saving, so no line can be
        // added without a material.
        page.Post("txtCode", ("txtCode", "NO-SUCH-CODE"));
        Assert.Equal("No Data", page.Text("lbMaterialName"));
        Assert.Contains("color:Red", page.Tag("lbMaterialName"));
        Assert.True(page.Disabled("btnSaveMaterial"));
    }

    [Fact]
    public void ChangingUnitOrAmountGivesTheUnitsDefaultPrice()
    {
        var page = OpenTemplate(9202, 1, 1).Post("txtCode", ("txtCode", "T-RICE"));

        // Kg is unit 2 of T-RICE, seeded at 30, so switching unit replaces the price.
        page.Post("ddlUnit", ("ddlUnit", "2"));
        Assert.Equal("30.00", page.Value("txtPricePerUnit"));
        // The typed price 99 is posted with the amount change and must be overwritten by the
        // unit's 30, while the selected unit stays Kg.
        page.Post("txtAmount", ("txtAmount", "3"), ("txtPricePerUnit", "99"));
        Assert.Equal("3.00", page.Value("txtAmount"));
        Assert.Equal("2", page.Value("ddlUnit"));
        Assert.Equal("30.00", page.Value("txtPricePerUnit"));

        // A blank amount comes back as 0.00 rather than empty.
        page.Post("txtAmount", ("txtAmount", ""));
        Assert.Equal("0.00", page.Value("txtAmount"));
    }

    [Fact]
    public void AddPricedLinesInTheChosenOrderAndRefuseAMaterialTwice()
    {
        var page = OpenTemplate(9203, 1, 1).Post("txtCode", ("txtCode", "T-RICE"));
        // With ddlDiscount 1 the discount of 10 is taken as an amount: 2 × 250 = 500 less 10 gives
        // the stored net of 490. Saving redirects back to the template in Action=2 mode.
        page.Post("btnSaveMaterial", ("txtAmount", "2"), ("txtPricePerUnit", "250"), ("txtDiscount", "10"), ("ddlDiscount", "1"), ("ddlVAT", "1"));
        Assert.Contains("Action=2&DocumentID=9203&", page.Url);
        page.Post("txtCode", ("txtCode", "T-OIL"));
        // With ddlDiscount 2 the same 10 becomes 13.5, which is ten percent of 3 × 45 = 135. The
        // stored net of 130.005 equals the remaining 121.5 × 1.07, and the delivery costs go to
        // their own columns without entering it.
        page.Post("btnSaveMaterial", ("txtAmount", "3"), ("txtPricePerUnit", "45"), ("txtDiscount", "10"), ("ddlDiscount", "2"), ("ddlVAT", "2"), ("txtDeliveryCost", "5"), ("txtDeliveryCost2", "1.5"));
        page.Post("txtCode", ("txtCode", "T-SALT"));
        Assert.Equal(new[] { "First row", "Between row 1-2", "Between row 2-3", "Last row" }, page.Options("ddlorder"));
        // No price is posted, so salt is saved at its Pack price of 12. The chosen order value
        // places salt between the first two rows: salt takes ordering 20, and oil, which held 20,
        // moves to 30.
        page.Post("btnSaveMaterial", ("txtAmount", "1"), ("ddlVAT", "0"), ("ddlorder", "20-2-10"));

        Assert.Equal("901\t2.0000\t1\t250.0000\t10.0000\t1\t490.0000\t0.0000\t0.0000\t10\n" +
                     "903\t1.0000\t1\t12.0000\t0.0000\t0\t12.0000\t0.0000\t0.0000\t20\n" +
                     "902\t3.0000\t1\t45.0000\t13.5000\t2\t130.0050\t5.0000\t1.5000\t30", Lines(9203));
        // The rendered list must follow the stored ordering, not the order in which the lines were
        // added.
        Assert.True(page.Html.IndexOf("Test Jasmine Rice") < page.Html.IndexOf("Test Sea Salt") && page.Html.IndexOf("Test Sea Salt") < page.Html.IndexOf("Test Palm Oil"));
        Assert.Contains("<td style=\"text-align:right;\">250.00</td>", page.Html);
        Assert.DoesNotContain("display:none", page.Tag("thPricePerUnit"));

        // Adding a material already on the template must be refused with a message and leave
        // exactly three rows.
        page.Post("txtCode", ("txtCode", "T-RICE"));
        page.Post("btnSaveMaterial", ("txtAmount", "5"));
        Assert.Equal("Material T-RICE is already in this template.", page.Text("msgResponse"));
        Assert.Equal(3, Lines(9203).Split('\n').Length);
    }

    [Fact]
    public void FirstRowPutsTheNewLineBeforeTheOthers()
    {
        var page = OpenApprovedTemplate(9209).Post("txtCode", ("txtCode", "T-SALT"));
        // The First row slot puts salt at ordering 10 and pushes both existing lines up by 10.
        page.Post("btnSaveMaterial", ("txtAmount", "1"), ("ddlVAT", "0"), ("ddlorder", "10-1"));

        Assert.Equal("903\t10\n901\t20\n902\t30", PageClient.Sql("SELECT productid, TemplateDetailOrdering FROM documenttemplatedetail WHERE templateid=9209 ORDER BY TemplateDetailOrdering, templatedetailid;"));
    }

    [Fact]
    public void AddLineWithoutPricesStoresAmountAndUnit()
    {
        // With document type 10, price, discount, VAT and net are stored as zero and the price
        // column header is hidden, while the Kg unit name still shows.
        var page = OpenTemplate(9204, 10, 1).Post("txtCode", ("txtCode", "T-RICE"));
        page.Post("btnSaveMaterial", ("txtAmount", "4"), ("ddlUnit", "2"));

        Assert.Equal("901\t4.0000\t2\t0.0000\t0.0000\t0\t0.0000\t0.0000\t0.0000\t10", Lines(9204));
        Assert.Contains("display:none", page.Tag("thPricePerUnit"));
        Assert.Contains("<td style=\"text-align:left;\">Kg</td>", page.Html);
    }

    [Fact]
    public void OpenLineOfApprovedTemplateSaveKeepsSupplierCodeAndCancelLeavesIt()
    {
        var page = OpenApprovedTemplate(9205);
        // The edit link for detail 1 is taken from the rendered list rather than built by hand;
        // Action=3&ModeEdit=1 opens that line in the entry row.
        var link = Regex.Match(page.Html, "href=\"(DocumentTemplate_New\\.aspx\\?Action=3&ModeEdit=1&DocDetailID=1&[^\"]*)\"").Groups[1].Value;
        page.Get(link);

        Assert.Equal(new[] { "T-RICE", "2.00", "250.00", "1", "1", "10" }, new[] { "txtCode", "txtAmount", "txtPricePerUnit", "ddlUnit", "ddlVAT", "txtOrder" }.Select(page.Value));
        Assert.Equal("SUP-RICE", page.Text("lbSupplierCode"));
        // lbTotal 500.00 is 2 × 250 from the stored line.
        Assert.Equal("500.00", page.Text("lbTotal"));
        Assert.DoesNotContain("display:none", page.Tag("trEdit"));

        // Only amount and price are changed. The supplier code, shown only as a label, must
        // survive the save, and the net becomes 3 × 240 = 720.
        page.Post("btnSaveMaterial", ("txtAmount", "3"), ("txtPricePerUnit", "240"));
        Assert.Contains("Action=2&DocumentID=9205&", page.Url);
        Assert.Equal("3.0000\t240.0000\t720.0000\tSUP-RICE", PageClient.Sql("SELECT amount, priceperunit, netprice, suppliermaterialcode FROM documenttemplatedetail WHERE templateid=9205 AND templatedetailid=1;"));

        // Cancel must discard the typed price of 1 and leave the stored 240.
        page.Get(link).Post("btnCancelMaterial", ("txtPricePerUnit", "1"));
        Assert.Contains("Action=2&DocumentID=9205&", page.Url);
        Assert.Equal("240.0000", PageClient.Sql("SELECT priceperunit FROM documenttemplatedetail WHERE templateid=9205 AND templatedetailid=1;"));
    }

    [Fact]
    public void OpenedLineKeepsTheAmountAndUnitTypedThroughTheirPostbacks()
    {
        var page = OpenApprovedTemplate(9210);
        page.Get(Regex.Match(page.Html, "href=\"(DocumentTemplate_New\\.aspx\\?Action=3&ModeEdit=1&DocDetailID=2&[^\"]*)\"").Groups[1].Value);
        // Each postback on the opened line must keep the value typed before it rather than reload
        // the stored line; unit 3 is Carton, seeded for product 902.
        page.Post("txtAmount", ("txtAmount", "4"));
        page.Post("ddlUnit", ("ddlUnit", "3"));
        Assert.Equal(new[] { "4", "3" }, new[] { "txtAmount", "ddlUnit" }.Select(page.Value));

        page.Post("btnSaveMaterial");
        Assert.Equal("4.0000\t3", PageClient.Sql("SELECT amount, unitid FROM documenttemplatedetail WHERE templateid=9210 AND templatedetailid=2;"));
    }

    [Fact]
    public void DeleteTickedLinesOrSayNothingIsTicked()
    {
        var page = OpenApprovedTemplate(9206);
        // Two chk values go in one post because PageClient keeps repeated chk fields instead of
        // replacing them.
        page.Post("btnDelete", ("chk", "1"), ("chk", "2"));
        Assert.Equal("", Lines(9206));

        // With nothing ticked, deletion is refused and both rows remain.
        page = OpenApprovedTemplate(9206).Post("btnDelete");
        Assert.Equal("Please select the materials to delete.", page.Text("msgResponse"));
        Assert.Equal(2, Lines(9206).Split('\n').Length);
    }

    [Fact]
    public void MaterialPickedInSearchWindowFillsTheEntryRow()
    {
        // selMaterial=1 with MaterialCode is the return URL the material search window builds, and
        // the page fills the entry row from it on load.
        var page = OpenTemplate(9207, 1, 1, "&selMaterial=1&MaterialCode=T-OIL");

        Assert.Equal(new[] { "T-OIL", "1.00", "1", "45.00", "2" }, new[] { "txtCode", "txtAmount", "ddlUnit", "txtPricePerUnit", "ddlVAT" }.Select(page.Value));
        Assert.Equal("Test Palm Oil", page.Text("lbMaterialName"));
        Assert.False(page.Disabled("btnSaveMaterial"));
    }

    [Fact]
    public void ApprovedPricedTemplateShowsItsTotals()
    {
        var page = OpenApprovedTemplate(9208);

        // The subtotal of 545 is 500 + 45 before discount, and the net of 540 takes off the
        // discount of 5. The grand total of 542.80 is that 540 plus the 2.80 that raised the
        // ExcludeVat oil line from 40 to its stored 42.8.
        Assert.Equal(new[] { "545.00", "5.00", "540.00", "35.51", "542.80" }, new[] { "lbSubTotal", "lbDiscount", "lbNetPrice", "lbTotalVAT", "lbGrandTotal" }.Select(page.Text));
        Assert.Equal("Approved", page.Text("lbDocumentStatus"));
    }
}
