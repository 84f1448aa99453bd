/*
 * Code-behind of the document template page. Each request opens the POS database and tries the HQ
 * one, then builds an Inventory for the configured shop and the staff from the query string. On a
 * first load it fills the vendor and date lists, sets up the material row and shows the template.
 * Edits in the material row post back through the amount and unit handlers, which act only when
 * their own control raised the postback. Deleting lines reads the ticked checkboxes and, on
 * success, redirects to the same page in Action=2 so the template is read again.
 */
using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using MySql.Data.MySqlClient;
using ClsWebInventory;

public partial class Inventory_DocumentTemplate_New : System.Web.UI.Page
{
	/// <summary>
	/// Names the control of the material row that a refresh works from; it is passed to
	/// InitailMaterialInControl, SetMaterialInControl and ShowReport.
	/// </summary>
	public enum FocusControl
	{
		Initail,
		Code,
		Amount,
		Price,
		Discount,
		isDiscount,
		VAT,
		Unit
	}

	private const int EditDocMode = 2;
	private const int EditDocModeAndNotEdit = 3;
	private ClsWebInventory.Inventory objInv;
	private MySqlConnection objCnnHQ;
	private FormatObject formatObject;
	private CultureInfo InvC = CultureInfo.InvariantCulture;
	private int InvId;
	private int DocumentTypeID;
	private string msgSave = "Do you want to save this document template?";
	private string msgApprove = "Do you want to approve this document template?";
	private string msgCancel = "Do you want to cancel this document template?";
	private string msgDelete = "Do you want to delete the selected materials?";
	private string msgCheckHQ = "Cannot connect to the HQ database. Please try again later.";
	private string txtRow1 = "First row";
	private string txtRow2 = "Last row";
	private string txtRow3 = "Between row ";
	protected virtual HtmlButton btnCreateDocument { get; set; }
	protected virtual HtmlButton btnSeachDocument { get; set; }
	protected virtual HtmlButton btnSave { get; set; }
	protected virtual HtmlButton btnAppove { get; set; }
	protected virtual HtmlButton btnCancelDocment { get; set; }
	protected virtual HtmlButton btnPrint { get; set; }
	protected virtual HtmlButton btnApplyToShop { get; set; }
	protected virtual HtmlButton btnBackToDocument { get; set; }
	protected virtual HtmlButton btnSearchVendor { get; set; }
	protected virtual HtmlButton btnUpload { get; set; }
	protected virtual HtmlButton btnDelete { get; set; }
	protected virtual HtmlButton btnSaveMaterial { get; set; }
	protected virtual HtmlButton btnCancelMaterial { get; set; }
	protected virtual FileUpload FileUpload1 { get; set; }
	protected virtual HiddenField hdfMaterialUnitID { get; set; }
	protected virtual HiddenField hdfDocDetailID { get; set; }
	protected virtual HiddenField UsePriceSetting { get; set; }
	protected virtual TextBox txtCode { get; set; }
	protected virtual TextBox txtOrder { get; set; }
	protected virtual Label lbDocumentStatus { get; set; }
	protected virtual Label lbMaterialName { get; set; }
	protected virtual Label lbTotal { get; set; }
	protected virtual Label lbSubTotal { get; set; }
	protected virtual Label lbDiscount { get; set; }
	protected virtual Label lbNetPrice { get; set; }
	protected virtual Label lbTotalVAT { get; set; }
	protected virtual Label lbGrandTotal { get; set; }
	protected virtual Literal tr1 { get; set; }
	protected virtual Literal tr2 { get; set; }
	protected virtual Literal ft { get; set; }
	protected virtual HtmlTableCell chk { get; set; }
	protected virtual HtmlTableCell bts { get; set; }
	protected virtual HtmlTableCell thPricePerUnit { get; set; }
	protected virtual HtmlTableCell thDiscount { get; set; }
	protected virtual HtmlTableCell thVAT { get; set; }
	protected virtual HtmlTableCell thTotal { get; set; }
	protected virtual HtmlTableCell tdPricePerUnit { get; set; }
	protected virtual HtmlTableCell tdtxtDiscount { get; set; }
	protected virtual HtmlTableCell tdddlVAT { get; set; }
	protected virtual HtmlTableCell tdTotal { get; set; }
	protected virtual HtmlTableRow trEdit { get; set; }
	protected virtual HtmlTableRow trSubTotal { get; set; }
	protected virtual HtmlTableRow trDiscount { get; set; }
	protected virtual HtmlTableRow trNetPrice { get; set; }
	protected virtual HtmlTableRow trTotalVAT { get; set; }
	protected virtual HtmlTableRow trGrandTotal { get; set; }

	protected void Page_Load(object sender, EventArgs e)
	{
		// The POS connection is required: a failed open here throws.
		objCnn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POS"].ConnectionString);
		objCnn.Open();
		objCnnHQ = new MySqlConnection(ConfigurationManager.ConnectionStrings["HQ"].ConnectionString);
		// HQ is optional: a failed open only sets checkConHQ to false, and the page goes on with
		// the POS database.
		try
		{
			objCnnHQ.Open();
			checkConHQ = true;
		}
		catch (Exception ex)
		{
			checkConHQ = false;
		}
		objDB = new POSMySQL.POSControl.CDBUtil();
		langID = Conversions.ToInteger(Request.QueryString["LangID"]);
		int staffID = Conversions.ToInteger(Request.QueryString["StaffID"]);
		// The shop comes from the InvID setting, not the query string, so every staff member works
		// on the same shop's templates.
		InvId = Conversions.ToInteger(ConfigurationManager.AppSettings["InvID"]);
		objInv = new ClsWebInventory.Inventory(objDB, objCnn, InvId, staffID, langID);
		formatObject = new FormatObject();
		// Appended to the urls the page builds so staff and language carry over, e.g. StaffID 4
		// and LangID 1 give "&StaffID=4&LangID=1".
		pms_url = "&StaffID=" + staffID + "&LangID=" + langID;
		// A fresh, empty template on every request; it holds data only once some code loads one
		// into it.
		docData = new POSInventoryPOROModule.DocumentTemplate_Data();

		if (!IsPostBack)
		{
			DocumentTypeInfo(langID);
			ShowVendorGroup();
			ShowVendor(0, InvId);
			ShowDateList(RdoFromDate_DdlDay, RdoFromDate_DdlMonth, RdoFromDate_DdlYear);
			ShowDateList(RdoToDate_DdlDay, RdoToDate_DdlMonth, RdoToDate_DdlYear);
			InitailMaterialInControl(FocusControl.Initail);
			// InitailMaterialInControl shows the report itself when the template did not load or a line is open.
			if (docData.TemplateID > 0 && Request.QueryString["ModeEdit"] == null)
			{
				ShowReport(docData, FocusControl.Initail);
			}
		}
	}

	private void ShowDateList(DropDownList ddlDay, DropDownList ddlMonth, DropDownList ddlYear)
	{
		// The first item of each list, value -1, means no date picked.
		ddlDay.Items.Add(new ListItem("--", "-1"));
		ddlMonth.Items.Add(new ListItem("--", "-1"));
		ddlYear.Items.Add(new ListItem("----", "-1"));
		// Always 31 days; the list does not follow the chosen month.
		for (int i = 1; i <= 31; i++)
		{
			ddlDay.Items.Add(Conversions.ToString(i));
		}
		for (int i = 1; i <= 12; i++)
		{
			ddlMonth.Items.Add(new ListItem(CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(i), Conversions.ToString(i)));
		}
		// Years from 2000 to ten years after the current one.
		for (int i = 2000; i <= DateAndTime.Now.Year + 10; i++)
		{
			ddlYear.Items.Add(Conversions.ToString(i));
		}
	}

	/// <summary>Selects the chosen vendor's default VAT type.</summary>
	public void GetDefaultVAT()
	{
		// When no vendor matches, the VAT type selection is left as it was.
		DataTable dtbl = objDB.List("select defaultvattype from vendors where vendorid=" + Conversions.ToInteger(ddlVendor.SelectedValue), objCnn);
		if (dtbl.Rows.Count > 0)
		{
			ddlvendorvattype.SelectedValue = Conversions.ToString(dtbl.Rows[0]["defaultvattype"]);
		}
	}

	protected void ddlVendorGroup_SelectedIndexChanged(object sender, EventArgs e)
	{
		ShowVendor(Conversions.ToInteger(ddlVendorGroup.SelectedValue), InvId);
	}

	protected void ddlVendor_SelectedIndexChanged(object sender, EventArgs e)
	{
		GetDefaultVAT();
	}

	// Only on their own postback, and not in an opened line (ModeEdit re-shows the stored line): a button clicked after a change saves what was typed.
	protected void txtAmount_TextChanged(object sender, EventArgs e)
	{
		// __EVENTTARGET holds the UniqueID of the control that raised the postback.
		if (Request.Form["__EVENTTARGET"] == txtAmount.UniqueID && Request.QueryString["ModeEdit"] == null)
		{
			SetMaterialInControl(FocusControl.Amount, txtCode.Text, false);
		}
	}

	protected void ddlUnit_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Same rule as for the amount box: a unit change carried along by another control's
		// postback is ignored here.
		if (Request.Form["__EVENTTARGET"] == ddlUnit.UniqueID && Request.QueryString["ModeEdit"] == null)
		{
			SetMaterialInControl(FocusControl.Unit, txtCode.Text, false);
		}
	}

	protected void btnDelete_ServerClick(object sender, EventArgs e)
	{
		string Response = "";
		// Checkboxes sharing the name chk post their ticked values as one comma-joined string,
		// e.g. "3,7"; nothing ticked gives an empty array.
		int[] docDetailID = (Request.Form["chk"] ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Conversions.ToInteger).ToArray();
		// The local named Response hides the page's Response property, which is why the redirect
		// goes through this.Response.
		if (DeleteMaterialInDocDetail(docDetailID, ref Response))
		{
			// Action=2 with the IDs from the hidden fields reloads the template, so the grid shows
			// only the lines left.
			this.Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
		}
		else
		{
			// On failure the message is shown and the page is drawn again from docData without a
			// redirect.
			this.msgResponse.Text = Response;
			DisableButton(this.docData);
			ShowReport(this.docData, FocusControl.Initail);
		}
	}
}
