/*
 * Checks the two search pop-ups used by the template page. A search postback filters the list, and
 * each result's pick script sends the opener window to a template page URL, which Picks extracts.
 */
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

public class SearchWindowTests
{
    private static string[] Picks(PageClient page)
    {
        // The HTML is decoded first so that encoded quotes and ampersands in the pick script match
        // the pattern.
        return Regex.Matches(WebUtility.HtmlDecode(page.Html), "window\\.opener\\.location\\.href='([^']*)'; window\\.close\\(\\);").Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void TemplateSearchFiltersByCodeOrNameAndPickOpensTheTemplate()
    {
        PageClient.Seed();
        // Template 9303 sits in shop 2 and its name also contains Beta, yet only 9302 is expected,
        // so shop 2's template is left out; the cancelled 9302 is still listed.
        PageClient.Sql("REPLACE INTO documenttemplate (templateid, templateshopid, documenttypeid, templatecode, templatename, templatestatus) VALUES " +
                       "(9301, 1, 10, 'SRCH-A', 'Alpha list', 1), (9302, 1, 1, 'SRCH-B', 'Beta list', 99), (9303, 2, 1, 'SRCH-C', 'Beta elsewhere', 1);");
        var page = new PageClient().Get("SearchDocumentTemplate.aspx?Action=2&RequestFormID=DocumentTemplate_New&DocumentID=0&DocumentShopID=0&documentTypeid=0" + PageClient.Staff);

        // An empty event target posts the search box without naming any control.
        page.Post("", ("txtSearch", "Beta"));
        Assert.Contains("<td>Beta list</td><td>Purchase Order</td><td>Cancelled</td>", page.Html);
        Assert.Equal(new[] { "DocumentTemplate_New.aspx?Action=2&DocumentID=9302&DocumentShopID=1&StaffID=901&LangID=1" }, Picks(page));

        page.Post("", ("txtSearch", "SRCH-A"));
        Assert.Equal(new[] { "DocumentTemplate_New.aspx?Action=2&DocumentID=9301&DocumentShopID=1&StaffID=901&LangID=1" }, Picks(page));
    }

    [Fact]
    public void MaterialSearchFiltersByCodeOrNameAndPickReturnsToTheTemplate()
    {
        PageClient.Seed();
        var page = new PageClient().Get("SearchMaterials.aspx?Action=2&RequestFormID=DocumentTemplate_New&DocumentID=9203&DocumentShopID=1" + PageClient.Staff + "&from=docTemplate");

        page.Post("", ("txtSearch", "Palm"));
        Assert.Contains("<td>Test Palm Oil</td>", page.Html);
        // The pick URL carries selMaterial=1 and the material code, which the template page reads
        // to fill its entry row.
        Assert.Equal(new[] { "DocumentTemplate_New.aspx?Action=2&DocumentID=9203&DocumentShopID=1&StaffID=901&LangID=1&selMaterial=1&MaterialCode=T-OIL" }, Picks(page));

        page.Post("", ("txtSearch", "T-SALT"));
        Assert.Single(Picks(page));
        Assert.Contains("Test Sea Salt", page.Html);
    }
}
