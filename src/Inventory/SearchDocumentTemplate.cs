/*
 * Search window page that runs the template search on every request; with an empty box, as on the
 * first load, it lists all of the configured shop's templates. Each hit becomes a table row whose
 * code link, built by PickScript, sends the opening window to the template page and closes this
 * one. Type and status names come from lists loaded on each request.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic.CompilerServices;
using MySql.Data.MySqlClient;
using ClsWebInventory;
using POSInventoryPOROModule;

/// <summary>The search window of document templates: lists this shop's templates by code or name; a pick opens one in the opener.</summary>
public partial class Inventory_SearchDocumentTemplate : System.Web.UI.Page
{
	private POSMySQL.POSControl.CDBUtil objDB = new POSMySQL.POSControl.CDBUtil();
	private MySqlConnection objCnn;
	private ClsWebInventory.Inventory objInv;
	private int langID;
	private string pms_url;
	protected virtual TextBox txtSearch { get; set; }
	protected virtual Literal ltResult { get; set; }

	protected void Page_Load(object sender, EventArgs e)
	{
		objCnn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POS"].ConnectionString);
		objCnn.Open();
		langID = Conversions.ToInteger(Request.QueryString["LangID"]);
		int staffID = Conversions.ToInteger(Request.QueryString["StaffID"]);
		// Same shop as the template page, from the InvID setting, so the list holds the templates
		// that page can open.
		objInv = new ClsWebInventory.Inventory(objDB, objCnn, Conversions.ToInteger(ConfigurationManager.AppSettings["InvID"]), staffID, langID);
		pms_url = "&StaffID=" + staffID + "&LangID=" + langID;

		string resultText = "";
		List<DocumentTemplate_Data> objList = new List<DocumentTemplate_Data>();
		List<DocumentTemplateSetting_Data> objTypeList = Documents.GetDocumentTemplateSetting(objDB, objCnn, langID);
		List<ListItem_Data> objStatusList = Documents.Status(langID);
		// resultText is not shown; no matches simply give an empty table.
		objInv.Template_SearchTemplate(txtSearch.Text, ref objList, ref resultText);
		StringBuilder SB = new StringBuilder();
		foreach (DocumentTemplate_Data objData in objList)
		{
			// A type or status with no match shows as empty or "-" rather than failing.
			DocumentTemplateSetting_Data objType = objTypeList.Find(t => t.DocumentTypeID == objData.DocumentType);
			ListItem_Data objStatus = objStatusList.Find(s => s.Value == objData.TemplateStatus);
			// Template text is HTML-encoded before it goes into the markup.
			SB.Append("<tr><td><a href=\"#\" onclick=\"" + PickScript("DocumentTemplate_New.aspx?Action=2&DocumentID=" + objData.TemplateID + "&DocumentShopID=" + objData.TemplateShopID + pms_url) + "\">" + HttpUtility.HtmlEncode(objData.TemplateCode) + "</a></td>");
			SB.Append("<td>" + HttpUtility.HtmlEncode(objData.TemplateName) + "</td>");
			SB.Append("<td>" + HttpUtility.HtmlEncode(objType == null ? "" : objType.DocumentTypeName) + "</td>");
			SB.Append("<td>" + HttpUtility.HtmlEncode(objStatus == null ? "-" : objStatus.Text) + "</td></tr>");
		}
		ltResult.Text = SB.ToString();
	}

	/// <summary>The onclick script of a pick: sends the opener to the url and closes this window.</summary>
	public static string PickScript(string url)
	{
		// The url is escaped for a single-quoted script string, then the whole script for the HTML
		// attribute; return false stops the "#" link from navigating.
		return HttpUtility.HtmlAttributeEncode("window.opener.location.href='" + HttpUtility.JavaScriptStringEncode(url) + "'; window.close(); return false;");
	}

	protected void Page_Unload(object sender, EventArgs e)
	{
		// Closes the connection opened in Page_Load at the end of each request.
		objCnn.Close();
	}
}
