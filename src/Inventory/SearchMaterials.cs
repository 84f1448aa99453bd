/*
 * Builds a table of the materials that match the search box text. Each material code links back to
 * the template page with that code filled in. Page_Load opens a MySQL connection and builds the
 * inventory object from the configured InvID and the query's StaffID and LangID. It then asks that
 * object for matches and writes one row per match into ltResult. Page_Unload closes the connection
 * that Page_Load opened.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic.CompilerServices;
using MySql.Data.MySqlClient;
using POSInventoryPOROModule;

/// <summary>The search window of materials: lists materials by code or name; a pick puts one in the opener's template.</summary>
public partial class Inventory_SearchMaterials : System.Web.UI.Page
{
	private POSMySQL.POSControl.CDBUtil objDB = new POSMySQL.POSControl.CDBUtil();
	private MySqlConnection objCnn;
	private ClsWebInventory.Inventory objInv;
	protected virtual TextBox txtSearch { get; set; }
	protected virtual Literal ltResult { get; set; }

	protected void Page_Load(object sender, EventArgs e)
	{
		// The connection stays open through the whole request, because objInv works on it;
		// Page_Unload closes it.
		objCnn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POS"].ConnectionString);
		objCnn.Open();
		int langID = Conversions.ToInteger(Request.QueryString["LangID"]);
		int staffID = Conversions.ToInteger(Request.QueryString["StaffID"]);
		objInv = new ClsWebInventory.Inventory(objDB, objCnn, Conversions.ToInteger(ConfigurationManager.AppSettings["InvID"]), staffID, langID);
		// The URL ends in "MaterialCode=", so each row only appends its own encoded code. For
		// example, code "A 1" gives "...&MaterialCode=A+1". Action is URL-encoded here, while the
		// IDs go in as integers.
		string templateUrl = "DocumentTemplate_New.aspx?Action=" + HttpUtility.UrlEncode(Request.QueryString["Action"]) + "&DocumentID=" + Conversions.ToInteger(Request.QueryString["DocumentID"]) +
		                     "&DocumentShopID=" + Conversions.ToInteger(Request.QueryString["DocumentShopID"]) + "&StaffID=" + staffID + "&LangID=" + langID + "&selMaterial=1&MaterialCode=";

		string resultText = "";
		List<ListMaterialDetail_Data> objList = new List<ListMaterialDetail_Data>();
		// Material_SearchMaterial fills objList through the ref argument with the materials found
		// for the search text.
		objInv.Material_SearchMaterial(txtSearch.Text, ref objList, ref resultText);
		StringBuilder SB = new StringBuilder();
		foreach (ListMaterialDetail_Data objData in objList)
		{
			// Code and name are HTML-encoded before they go into markup, and the click script is
			// built by PickScript from the full template URL.
			SB.Append("<tr><td><a href=\"#\" onclick=\"" + Inventory_SearchDocumentTemplate.PickScript(templateUrl + HttpUtility.UrlEncode(objData.MaterialCode)) + "\">" + HttpUtility.HtmlEncode(objData.MaterialCode) + "</a></td>");
			SB.Append("<td>" + HttpUtility.HtmlEncode(objData.MaterialName) + "</td></tr>");
		}
		// When nothing matches, no rows are appended and the literal gets an empty string.
		ltResult.Text = SB.ToString();
	}

	protected void Page_Unload(object sender, EventArgs e)
	{
		objCnn.Close();
	}
}
