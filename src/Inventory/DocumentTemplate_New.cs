/*
 * Server-side handlers for a page that creates and edits inventory document templates and the
 * material rows inside them. Each handler first takes the template IDs from hidden fields or from
 * the query string and loads the template with LoadNewDocument. It then applies one change. On
 * success it redirects back to this page with Action=2, the template's IDs and pms_url, so the
 * next request reloads the template. On failure it writes the message to msgResponse and calls
 * DisableButton and ShowReport with docData. Material saves end by renumbering row ordering
 * through UpdateOrderMaterial, which writes straight to documenttemplatedetail.
 */
using System;
using System.Linq;
using System.Text;
using MySql.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

public partial class Inventory_DocumentTemplate_New : System.Web.UI.Page
{

	/// <summary>
	/// Database helper and connection for the direct SQL in this file; every query call passes them
	/// together.
	/// </summary>
	private POSMySQL.POSControl.CDBUtil objDB;
	private MySql.Data.MySqlClient.MySqlConnection objCnn;
	private decimal Zero;
	/// <summary>
	/// Template state passed to DisableButton, ShowReport and CancelDocment; UpdateOrderMaterial
	/// reads its TemplateDetailList after LoadNewDocument returns true.
	/// </summary>
	private POSInventoryPOROModule.DocumentTemplate_Data docData;
	/// <summary>
	/// Language id passed to IsDocumentTemplateUsePriceColumn when deciding which material save
	/// path runs.
	/// </summary>
	private int langID;
	/// <summary>
	/// Suffix appended to every redirect and to the search-window URL, so whatever query parameters
	/// it holds survive each round trip.
	/// </summary>
	private string pms_url;
	/// <summary>
	/// Cancel, search, code lookup and material save skip their work while this is false, which is
	/// its starting value here.
	/// </summary>
	private bool checkConHQ = false;
	protected virtual HiddenField hdfDocumentID { get; set; }
	protected virtual HiddenField hdfDocumentShopID { get; set; }
	/// <summary>
	/// Position of the row being edited in the template list; it is passed to
	/// UpdateMaterialInDocDetial to pick the row.
	/// </summary>
	protected virtual HiddenField hdfIndexList { get; set; }
	protected virtual DropDownList ddlDocumentType { get; set; }
	protected virtual DropDownList ddlVendorGroup { get; set; }
	protected virtual TextBox txtTemplateCode { get; set; }
	protected virtual DropDownList ddlVendor { get; set; }
	protected virtual DropDownList ddlvendorvattype { get; set; }
	protected virtual TextBox txtTemplateName { get; set; }
	protected virtual DropDownList RdoFromDate_DdlDay { get; set; }
	protected virtual DropDownList RdoFromDate_DdlMonth { get; set; }
	protected virtual DropDownList RdoFromDate_DdlYear { get; set; }
	protected virtual TextBox txtNote { get; set; }
	protected virtual DropDownList RdoToDate_DdlDay { get; set; }
	protected virtual DropDownList RdoToDate_DdlMonth { get; set; }
	protected virtual DropDownList RdoToDate_DdlYear { get; set; }
	protected virtual Label lbSupplierCode { get; set; }
	protected virtual TextBox txtAmount { get; set; }
	protected virtual TextBox txtPricePerUnit { get; set; }
	protected virtual DropDownList ddlUnit { get; set; }
	protected virtual TextBox txtDiscount { get; set; }
	protected virtual DropDownList ddlDiscount { get; set; }
	protected virtual DropDownList ddlVAT { get; set; }
	protected virtual TextBox txtDeliveryCost { get; set; }
	protected virtual TextBox txtDeliveryCost2 { get; set; }
	protected virtual DropDownList ddlorder { get; set; }
	/// <summary>
	/// Product id of the material being added or edited; it is used for the detail call, the
	/// supplier code update and the renumbering.
	/// </summary>
	protected virtual HiddenField hdfMaterialID { get; set; }
	protected virtual Label msgResponse { get; set; }
	#region Control Event

	/// <summary>
	/// Creates a new template of the selected type, loads it, saves the header fields into it, then
	/// redirects to edit mode. Dates are parsed first, so a bad date stops the handler before
	/// anything is created.
	/// </summary>
	protected void btnCreateDocument_ServerClick(System.Object sender, System.EventArgs e)
	{
		DateTime fromDate = DateTime.MinValue;
		DateTime toDate = DateTime.MinValue;

		try
		{
			// A date is used only when year, month and day are all chosen; -1 in any list leaves
			// it at DateTime.MinValue. The & operator evaluates all three conversions. An
			// impossible day, such as 31 with month 2, makes the DateTime constructor throw and
			// lands in the catch below.
			if (Conversions.ToDouble(this.RdoFromDate_DdlYear.SelectedValue) != -1 & Conversions.ToDouble(this.RdoFromDate_DdlMonth.SelectedValue) != -1 & Conversions.ToDouble(this.RdoFromDate_DdlDay.SelectedValue) != -1)
			{
				fromDate = new DateTime(Conversions.ToInteger(this.RdoFromDate_DdlYear.SelectedValue), Conversions.ToInteger(this.RdoFromDate_DdlMonth.SelectedValue), Conversions.ToInteger(this.RdoFromDate_DdlDay.SelectedValue));
			}
			if (Conversions.ToDouble(this.RdoToDate_DdlYear.SelectedValue) != -1 & Conversions.ToDouble(this.RdoToDate_DdlMonth.SelectedValue) != -1 & Conversions.ToDouble(this.RdoToDate_DdlDay.SelectedValue) != -1)
			{
				toDate = new DateTime(Conversions.ToInteger(this.RdoToDate_DdlYear.SelectedValue), Conversions.ToInteger(this.RdoToDate_DdlMonth.SelectedValue), Conversions.ToInteger(this.RdoToDate_DdlDay.SelectedValue));
			}
		}
		catch (Exception ex)
		{
			// Shows a date alert and returns with nothing created or saved.
			this.ClientScript.RegisterStartupScript(this.GetType(), "myalert", "alert('!! ตรวจสอบการเลือกวันที่เริ่มต้นและวันที่สิ้นสุดใหม่อีกครั้ง');", true);
			return;
		}

		string Response = "";
		int ShopID = 0;
		int DocumentID = 0;

		// CreateNewDocument fills ShopID and DocumentID by ref, and fills Response with the reason
		// on failure.
		if (CreateNewDocument(ref Response, Conversions.ToInteger(this.ddlDocumentType.SelectedValue), ref ShopID, ref DocumentID))
		{
			try
			{
				if (LoadNewDocument(DocumentID, ShopID, 0, 0, ref Response))
				{
					// Types 1 and 39 also save the vendor, vendor VAT type and date range; other
					// types save only code, name and note. Single quotes and equals signs are
					// stripped from the three text fields before either save.
					if (Conversions.ToDouble(this.ddlDocumentType.SelectedValue) == 1 | Conversions.ToDouble(this.ddlDocumentType.SelectedValue) == 39)
					{
						//Save data
						if (!SaveDocument(this.txtTemplateCode.Text.Replace("'", "").Replace("=", ""), this.txtTemplateName.Text.Replace("'", "").Replace("=", ""), this.txtNote.Text.Replace("'", "").Replace("=", ""), Conversions.ToInteger(this.ddlVendor.SelectedValue), Conversions.ToInteger(this.ddlvendorvattype.SelectedValue), fromDate, toDate, ref Response))
						{
							this.msgResponse.Text = Response;
							DisableButton(this.docData);
							ShowReport(this.docData, FocusControl.Initail);
						}
						else
						{
							//pass ไปหน้า edit
							this.Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
						}
					}
					else
					{
						//Save data
						if (!SaveDocument(this.txtTemplateCode.Text.Replace("'", "").Replace("=", ""), this.txtTemplateName.Text.Replace("'", "").Replace("=", ""), this.txtNote.Text.Replace("'", "").Replace("=", ""), ref Response))
						{
							this.msgResponse.Text = Response;
							DisableButton(this.docData);
							ShowReport(this.docData, FocusControl.Initail);
						}
						else
						{
							//pass ไปหน้า edit
							this.Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception while loading or saving becomes the message text, and the report
				// is not redrawn.
				this.msgResponse.Text = ex.Message;
			}
		}
		else
		{
			//ไม่สามารถสร้าง doc ใหม่ได้
			this.msgResponse.Text = Response;
			// Reached when creation fails; the report is redrawn from whatever docData currently
			// holds.
			DisableButton(this.docData);
			ShowReport(this.docData, FocusControl.Initail);
		}
	}

	/// <summary>
	/// Saves header changes to an existing template. IDs come from the hidden fields when Action is
	/// absent or 1, and from the query string otherwise. There, a missing parameter leaves its id
	/// at 0.
	/// </summary>
	protected void btnSave_ServerClick(System.Object sender, System.EventArgs e)
	{
		int DocumentID = 0;
		int ShopID = 0;
		string Response = "";
		if (Request.QueryString["Action"] == null | Conversions.ToDouble(Request.QueryString["Action"]) == 1)
		{
			DocumentID = Conversions.ToInteger(this.hdfDocumentID.Value);
			ShopID = Conversions.ToInteger(this.hdfDocumentShopID.Value);
		}
		else
		{
			if (Request.QueryString["DocumentID"] != null)
			{
				DocumentID = Conversions.ToInteger(Request.QueryString["DocumentID"]);
			}
			if (Request.QueryString["DocumentShopID"] != null)
			{
				ShopID = Conversions.ToInteger(Request.QueryString["DocumentShopID"]);
			}
		}

		DateTime fromDate = DateTime.MinValue;
		DateTime toDate = DateTime.MinValue;

		try
		{
			// Same date rule as in btnCreateDocument_ServerClick: all three parts must be set, and
			// an impossible date triggers the alert and return.
			if (Conversions.ToDouble(this.RdoFromDate_DdlYear.SelectedValue) != -1 & Conversions.ToDouble(this.RdoFromDate_DdlMonth.SelectedValue) != -1 & Conversions.ToDouble(this.RdoFromDate_DdlDay.SelectedValue) != -1)
			{
				fromDate = new DateTime(Conversions.ToInteger(this.RdoFromDate_DdlYear.SelectedValue), Conversions.ToInteger(this.RdoFromDate_DdlMonth.SelectedValue), Conversions.ToInteger(this.RdoFromDate_DdlDay.SelectedValue));
			}
			if (Conversions.ToDouble(this.RdoToDate_DdlYear.SelectedValue) != -1 & Conversions.ToDouble(this.RdoToDate_DdlMonth.SelectedValue) != -1 & Conversions.ToDouble(this.RdoToDate_DdlDay.SelectedValue) != -1)
			{
				toDate = new DateTime(Conversions.ToInteger(this.RdoToDate_DdlYear.SelectedValue), Conversions.ToInteger(this.RdoToDate_DdlMonth.SelectedValue), Conversions.ToInteger(this.RdoToDate_DdlDay.SelectedValue));
			}
		}
		catch (Exception ex)
		{
			this.ClientScript.RegisterStartupScript(this.GetType(), "myalert", "alert('!! ตรวจสอบการเลือกวันที่เริ่มต้นและวันที่สิ้นสุดใหม่อีกครั้ง');", true);
			return;
		}
		// For type 1, both a vendor group and a vendor must be chosen. Value 0 in either shows an
		// alert, focuses the group list and returns before loading.
		if ((Conversions.ToDouble(this.ddlDocumentType.SelectedValue) == 1) && (Conversions.ToDouble(this.ddlVendorGroup.SelectedValue) == 0 | Conversions.ToDouble(this.ddlVendor.SelectedValue) == 0))
		{
			this.ClientScript.RegisterStartupScript(this.GetType(), "myalert", "alert('!! ตรวจสอบการเลือกผู้จัดจำหน่ายใหม่อีกครั้ง');", true);
			this.ddlVendorGroup.Focus();
			return;
		}

		//Call LoadData
		if (LoadNewDocument(ShopID, DocumentID, 0, 0, ref Response))
		{
			// Both branches pass the vendor, VAT type and dates, so every type goes through the
			// full overload of SaveDocument here.
			if (Conversions.ToDouble(this.ddlDocumentType.SelectedValue) == 1 | Conversions.ToDouble(this.ddlDocumentType.SelectedValue) == 39)
			{
				//Save data
				if (!SaveDocument(this.txtTemplateCode.Text.Replace("'", "").Replace("=", ""), this.txtTemplateName.Text.Replace("'", "").Replace("=", ""), this.txtNote.Text.Replace("'", "").Replace("=", ""), Conversions.ToInteger(this.ddlVendor.SelectedValue), Conversions.ToInteger(this.ddlvendorvattype.SelectedValue), fromDate, toDate, ref Response))
				{
					this.msgResponse.Text = Response;
					DisableButton(this.docData);
					ShowReport(this.docData, FocusControl.Initail);
				}
				else
				{
					//pass ไปหน้า edit
					this.Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
				}
			}
			else
			{
				//Save data
				if (!SaveDocument(this.txtTemplateCode.Text.Replace("'", "").Replace("=", ""), this.txtTemplateName.Text.Replace("'", "").Replace("=", ""), this.txtNote.Text.Replace("'", "").Replace("=", ""), Conversions.ToInteger(this.ddlVendor.SelectedValue), Conversions.ToInteger(this.ddlvendorvattype.SelectedValue), fromDate, toDate, ref Response))
				{
					this.msgResponse.Text = Response;
					DisableButton(this.docData);
					ShowReport(this.docData, FocusControl.Initail);
				}
				else
				{
					//pass ไปหน้า edit
					this.Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
				}
			}
		}
	}

	/// <summary>
	/// Cancels the loaded template through CancelDocment, which takes docData by ref. IDs are
	/// looked up the same way as in btnSave_ServerClick.
	/// </summary>
	protected void btnCancelDocment_ServerClick(System.Object sender, System.EventArgs e)
	{
		if (checkConHQ)
		{
			int DocumentID = 0;
			int ShopID = 0;
			string Response = "";
			if (Request.QueryString["Action"] == null | Conversions.ToDouble(Request.QueryString["Action"]) == 1)
			{
				DocumentID = Conversions.ToInteger(hdfDocumentID.Value);
				ShopID = Conversions.ToInteger(hdfDocumentShopID.Value);
			}
			else
			{
				if (Request.QueryString["DocumentID"] != null)
				{
					DocumentID = Conversions.ToInteger(Request.QueryString["DocumentID"]);
				}
				if (Request.QueryString["DocumentShopID"] != null)
				{
					ShopID = Conversions.ToInteger(Request.QueryString["DocumentShopID"]);
				}
			}

			//Call LoadData
			if (LoadNewDocument(ShopID, DocumentID, 0, 0, ref Response))
			{
				if (!CancelDocment(ref docData, ref Response))
				{
					this.msgResponse.Text = Response;
					DisableButton(this.docData);
					ShowReport(this.docData, FocusControl.Initail);
				}
				else
				{
					//pass ไปหน้า edit
					this.Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
				}
			}
		}
	}

	/// <summary>
	/// Opens SearchDocumentTemplate.aspx in a new 980 by 600 window through a startup script. It
	/// passes the current ids, document type 0 and pms_url; nothing is posted back to this page.
	/// </summary>
	protected void btnSeachDocument_ServerClick(System.Object sender, System.EventArgs e)
	{
		if (checkConHQ)
		{
			string script = "";
			script = "window.open('SearchDocumentTemplate.aspx?Action=2&RequestFormID=DocumentTemplate_New&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + "&documentTypeid=0" + pms_url + "','_blank','location=1,status=1,scrollbars=1,width=980,height=600')";
			Page.ClientScript.RegisterStartupScript(this.GetType(), "KEY", script, true);
		}
	}

	/// <summary>
	/// Re-initialises the material input controls with focus set to Code when the code text
	/// changes.
	/// </summary>
	protected void txtCode_TextChanged(System.Object sender, System.EventArgs e)
	{
		if (checkConHQ)
		{
			InitailMaterialInControl(FocusControl.Code);
		}
	}

	protected void btnSaveMaterial_ServerClick(System.Object sender, System.EventArgs e)
	{
		// Evaluated before the try, so an exception here is not shown in msgResponse. The result
		// chooses between the priced row path and the amount-only path.
		int isUsePrice = ClsWebInventory.Documents.IsDocumentTemplateUsePriceColumn(objDB, objCnn, this.langID, Conversions.ToInteger(this.ddlDocumentType.SelectedValue));

		try
		{
			if (checkConHQ)
			{
					if (isUsePrice == (int)ClsWebInventory.enumTemplateUsePriceColumn.enable)
					{
					//ใบสั่งซื้อ
					string Response = "";
					decimal dcAmount = 0;
					decimal dcPriceOfOnePiece = 0;
					decimal dcDiscountPercent = 0;
					decimal dcDiscountPrice = 0;
					int intOrdering = 1;
					decimal dcDeliveryCost = 0;
					decimal dcDeliveryCost2 = 0;
					// ddlorder values are dash-separated: part 1 picks the mode, and part 0 or
					// part 2 carries the number. Mode 1 gives 0, mode 2 takes part 2 unchanged,
					// and mode 3 takes part 0 minus 10, so "50-3" gives 40. A value with no dash
					// throws, and the catch at the end reports it.
					var _tempOrdering = this.ddlorder.SelectedValue.Split('-');

					if (_tempOrdering[1] == "1")
					{
						//By default
						intOrdering = 0;
					}
					else if (_tempOrdering[1] == "2")
					{
						//By Description
						intOrdering = Conversions.ToInteger(_tempOrdering[2]);
					}
					else if (_tempOrdering[1] == "3")
					{
						//By Code
						intOrdering = Conversions.ToInteger(Math.Round(Conversions.ToDouble(_tempOrdering[0]) - 10));
					}

					// Empty or non-numeric input leaves the value at 0 instead of failing.
					if (Versioned.IsNumeric(this.txtAmount.Text))
					{
						dcAmount = Conversions.ToDecimal(this.txtAmount.Text);
					}
					if (Versioned.IsNumeric(this.txtPricePerUnit.Text))
					{
						dcPriceOfOnePiece = Conversions.ToDecimal(this.txtPricePerUnit.Text);
					}
					// Discount list value 2 means the text is a percentage; any other value treats
					// it as an amount. So at most one of the two discount figures is nonzero.
					if (Conversions.ToDouble(this.ddlDiscount.SelectedValue) == 2)
					{
						if (Versioned.IsNumeric(this.txtDiscount.Text))
						{
							dcDiscountPercent = Conversions.ToDecimal(this.txtDiscount.Text);
						}
					}
					else
					{
						if (Versioned.IsNumeric(this.txtDiscount.Text))
						{
							dcDiscountPrice = Conversions.ToDecimal(this.txtDiscount.Text);
						}
					}
					if (Versioned.IsNumeric(this.txtDeliveryCost.Text))
					{
						dcDeliveryCost = Conversions.ToDecimal(this.txtDeliveryCost.Text);
					}
					if (Versioned.IsNumeric(this.txtDeliveryCost2.Text))
					{
						dcDeliveryCost2 = Conversions.ToDecimal(this.txtDeliveryCost2.Text);
					}
					// Action equal to EditDocMode adds the material as a new row, and
					// EditDocModeAndNotEdit updates the row at hdfIndexList. Any other Action
					// value does nothing and does not redirect. The trailing zeros and empty
					// strings fill the remaining parameters of the long overload.
					if (Conversions.ToDouble(Request.QueryString["Action"]) == EditDocMode)
					{
						//เป็การ add material
						if (AddMaterialInDocDetial(Conversions.ToInteger(this.hdfMaterialID.Value), dcAmount, dcPriceOfOnePiece, dcDiscountPrice, dcDiscountPercent, Conversions.ToInteger(this.ddlVAT.SelectedValue), Conversions.ToInteger(this.ddlUnit.SelectedValue), intOrdering, dcDeliveryCost, dcDeliveryCost2, 0, 0, 0, 0, 0, "", "", "", "", "", ref Response))
						{
							//UpdateOrder
							UpdateOrderMaterial(Conversions.ToInteger(this.hdfMaterialID.Value), intOrdering);
							//pass ไปหน้า edit
							this.Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
						}
						else
						{
							this.msgResponse.Text = Response;
							DisableButton(this.docData);
							ShowReport(this.docData, FocusControl.Initail);
						}
					}
					else if (Conversions.ToDouble(Request.QueryString["Action"]) == EditDocModeAndNotEdit)
					{
						//เป็การ update material
						//เนื่องจาก suppliermaterialcode  ต้องไม่เป็น null ถ้าเป็น null จะ error มาก
						string _Code = this.lbSupplierCode.Text;
						// On success the supplier code, the reordering and the redirect follow in
						// that order; on failure the report is redrawn with the message.
						if (UpdateMaterialInDocDetial(Conversions.ToInteger(this.hdfIndexList.Value), Conversions.ToInteger(this.hdfMaterialID.Value), dcAmount, dcPriceOfOnePiece,
												dcDiscountPrice, dcDiscountPercent, Conversions.ToInteger(this.ddlVAT.SelectedValue),
												Conversions.ToInteger(this.ddlUnit.SelectedValue), intOrdering, dcDeliveryCost, dcDeliveryCost2,
												0, 0, 0, 0, 0, "", "",
												"", "", "", ref Response))
						{
							// Writes the supplier code shown in lbSupplierCode onto every row of
							// this template and shop that has this product id. The values are
							// escaped with MySqlHelper.EscapeString before being joined into the
							// statement.
							this.objDB.sqlExecute("UPDATE documenttemplatedetail SET suppliermaterialcode='" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(_Code) + "' WHERE templateid='" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(this.hdfDocumentID.Value) + "' AND templateshopid='" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(this.hdfDocumentShopID.Value) + "' AND productid='" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(this.hdfMaterialID.Value) + "'", this.objCnn);
							//UpdateOrder
							UpdateOrderMaterial(Conversions.ToInteger(this.hdfMaterialID.Value), intOrdering);
							//pass ไปหน้า edit
							this.Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
						}
						else
						{
							this.msgResponse.Text = Response;
							DisableButton(this.docData);
							ShowReport(this.docData, FocusControl.Initail);
						}
					}
				}
				else
					{
					//ตรวจสัครับตั้งราคา
					string Response = "";
					// The unpriced path keeps only amount, unit and ordering. Ordering is parsed
					// the same way as on the priced path, and other fields are ignored.
					decimal dcAmount = 0;
					int intOrdering = 1;
					var _tempOrdering = this.ddlorder.SelectedValue.Split('-');

					if (_tempOrdering[1] == "1")
					{
						//By default
						intOrdering = 0;
					}
					else if (_tempOrdering[1] == "2")
					{
						//By Description
						intOrdering = Conversions.ToInteger(_tempOrdering[2]);
					}
					else if (_tempOrdering[1] == "3")
					{
						//By Code
						intOrdering = Conversions.ToInteger(Math.Round(Conversions.ToDouble(_tempOrdering[0]) - 10));
					}

					if (Versioned.IsNumeric(this.txtAmount.Text))
					{
						dcAmount = Conversions.ToDecimal(this.txtAmount.Text);
					}
					// Same Action split as the priced path, using the short overloads that take
					// only amount, unit and ordering.
					if (Conversions.ToDouble(Request.QueryString["Action"]) == EditDocMode)
					{
						//เป็การ add material
						if (AddMaterialInDocDetial(Conversions.ToInteger(this.hdfMaterialID.Value), dcAmount, Conversions.ToInteger(this.ddlUnit.SelectedValue), intOrdering, ref Response))
						{
							//UpdateOrder
							UpdateOrderMaterial(Conversions.ToInteger(this.hdfMaterialID.Value), intOrdering);
							//pass ไปหน้า edit
							this.Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
						}
						else
						{
							this.msgResponse.Text = Response;
							DisableButton(this.docData);
							ShowReport(this.docData, FocusControl.Initail);
						}
					}
					else if (Conversions.ToDouble(Request.QueryString["Action"]) == EditDocModeAndNotEdit)
					{
						//เป็การ update material
						if (UpdateMaterialInDocDetial(Conversions.ToInteger(this.hdfIndexList.Value), Conversions.ToInteger(this.hdfMaterialID.Value), dcAmount, Conversions.ToInteger(this.ddlUnit.SelectedValue), intOrdering, ref Response))
						{
							//UpdateOrder
							UpdateOrderMaterial(Conversions.ToInteger(this.hdfMaterialID.Value), intOrdering);
							//pass ไปหน้า edit
							this.Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
						}
						else
						{
							this.msgResponse.Text = Response;
							DisableButton(this.docData);
							ShowReport(this.docData, FocusControl.Initail);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			// Any exception inside the try, including a bad ordering value or a failed conversion,
			// is shown as the message.
			this.msgResponse.Text = ex.Message;
		}
	}

	/// <summary>
	/// Renumbers template rows after a material has been added or updated. It reloads the template
	/// from the current and old shop and document ids in the query string, then walks
	/// TemplateDetailList in its loaded order. Rows before the material keep their ordering, the
	/// material gets the new value, and each later row gets the next step of 10. All UPDATE
	/// statements go out in one sqlExecute call.
	/// </summary>
	public void UpdateOrderMaterial(int materialID, int ordering)
	{
		bool flagOrder = false;
		int newordering;
		System.Text.StringBuilder sr = new System.Text.StringBuilder();
		newordering = 0;
		// Holds the ordering of the row just before the material, or 0 when the material is first.
		int OldOrder = 0;
		string Response = "";
		if (LoadNewDocument(Conversions.ToInteger(Request.QueryString["DocumentShopID"]), Conversions.ToInteger(Request.QueryString["DocumentID"]), Conversions.ToInteger(Request.QueryString["OldDocumentShopID"]), Conversions.ToInteger(Request.QueryString["OldDocumentID"]), ref Response))
		{
			// An empty list sends no statement at all.
			if (docData.TemplateDetailList.Count > 0)
			{
				int i = 0;
				for (i = 0; i <= docData.TemplateDetailList.Count - 1; i++)
				{
					if (!flagOrder)
					{
						if (materialID == docData.TemplateDetailList[i].MaterialID)
						{
							flagOrder = true;
							// A requested ordering equal to the previous row's would tie with it,
							// so the material goes 10 after it instead. Example: with orderings
							// 10, 20, 30, the material second and 10 requested, 10 equals
							// OldOrder, so the material gets 20 and the third row 30. Requesting 0
							// instead gives the material 0 and the third row 10.
							if (ordering == OldOrder)
							{
								newordering = OldOrder + 10;
							}
							else
							{
								newordering = ordering;
							}
							sr.Append("UPDATE documenttemplatedetail SET TemplateDetailOrdering=" + Conversions.ToString(newordering) + " WHERE TemplateID=" + Conversions.ToString(docData.TemplateDetailList[i].DocumentID) + " AND TemplateShopID=" + Conversions.ToString(docData.TemplateDetailList[i].DocumentShopID) + " AND templatedetailid=" + Conversions.ToString(docData.TemplateDetailList[i].DocDetailID) + ";");
							// Every later row takes the next value in steps of 10, whatever its
							// old ordering was.
							newordering += 10;
						}
						else
						{
							OldOrder = docData.TemplateDetailList[i].DocDetailOrdering;
						}
					}
					else
					{
						sr.Append("UPDATE documenttemplatedetail SET TemplateDetailOrdering=" + Conversions.ToString(newordering) + " WHERE TemplateID=" + Conversions.ToString(docData.TemplateDetailList[i].DocumentID) + " AND TemplateShopID=" + Conversions.ToString(docData.TemplateDetailList[i].DocumentShopID) + " AND templatedetailid=" + Conversions.ToString(docData.TemplateDetailList[i].DocDetailID) + ";");
						newordering += 10;
					}
				}
				// Runs the whole batch at once. If the material is not found in the list, nothing
				// was appended.
				this.objDB.sqlExecute(sr.ToString(), this.objCnn);
			}
		}
	}

	/// <summary>
	/// Discards the material edit by redirecting back to edit mode without saving anything.
	/// </summary>
	protected void btnCancelMaterial_ServerClick(System.Object sender, System.EventArgs e)
	{
		//pass ไปหน้า edit
		Response.Redirect("DocumentTemplate_New.aspx?Action=2&DocumentID=" + this.hdfDocumentID.Value + "&DocumentShopID=" + this.hdfDocumentShopID.Value + pms_url);
	}
	#endregion
}
