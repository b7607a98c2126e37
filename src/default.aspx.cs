/*
 * Loads product rows from a SQL Server database and renders every row at once, split into one HTML
 * table per page with only the first shown, plus script functions that switch the visible table in
 * the browser. Page_Load fills the shared DataSet on each request. It calls BuildTables on first
 * load or when the page size is unchanged; otherwise the page-size text box's change handler calls
 * it. BuildTables works out the page count, writes the script through BuildJSFunctions, and adds
 * each page's table to tdPages, filled with one FillPages table per record. The page size used is
 * kept in view state so the next postback can compare against it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace ClientPaging
{
	public class _default : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdPages;
		protected System.Web.UI.WebControls.Label lblRecords;
		protected System.Web.UI.WebControls.Label lblPages;
		protected System.Web.UI.WebControls.TextBox txtPageSize;
		/// <summary>
		/// Refilled by Page_Load on every request and read by BuildTables and FillPages; the first
		/// table holds the query result.
		/// </summary>
		DataSet ds ;
		/// <summary>
		/// The data set is filled on every request before control events fire, so BuildTables
		/// called from txtPageSize_TextChanged reads fresh rows. Tables are built here on the
		/// first request, and on a postback that keeps the page size they were built at, as
		/// txtPageSize_TextChanged then does not fire.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// FillPages reads columns by position, so the column order of this query must stay as
			// ID, name, stock.
			SqlDataAdapter da = new SqlDataAdapter("select productid, productname, unitsinstock from products", @"server=localhost;database=northwind;Integrated Security=SSPI");
			ds = new DataSet();
			da.Fill(ds);
			if(!IsPostBack || txtPageSize.Text == (string)ViewState["PageSize"])
				BuildTables();
		}

		private void BuildTables()
		{
			int MaxRecord = (ds.Tables[0].Rows.Count) ;
			// Int32.Parse throws on text that is not an integer.
			int pageSize = Int32.Parse(txtPageSize.Text);
			// Page_Load compares the next postback's text box value to this to decide whether to
			// rebuild here or leave it to the change handler.
			ViewState["PageSize"] = txtPageSize.Text;
			// Ceiling division by hand: 25 records at page size 10 gives 2 pages with remainder 5,
			// so 3 pages.
			int pages = MaxRecord/pageSize;
			int remainder = MaxRecord%pageSize;
			if(remainder >0)
				pages++;
			BuildJSFunctions(pages);
			// Zero-based, inclusive row range of the current page; with page size 10, page 1
			// covers rows 0 to 9.
			int pageLBound = 0;
			int pageHBound = pageSize - 1;
			lblPages.Text = pages.ToString()+ " Pages";
			lblRecords.Text = MaxRecord.ToString()+ " Records";
	
			for(int i = 1 ; i <= pages ; i++)
			{
				HtmlTable outer= new HtmlTable();
				HtmlTableRow row1  = new HtmlTableRow();
				HtmlTableRow row2  = new HtmlTableRow();
				HtmlTableCell cell1 = new HtmlTableCell();
				cell1.InnerHtml= "<b>Page " + i.ToString()+ "</b>";
				row2.Cells.Add(cell1);
				outer.Rows.Add(row2);
				HtmlTableCell inner = new HtmlTableCell();
				// The script functions find pages by this id, so it must stay "Page" plus the
				// 1-based page number.
				outer.ID = "Page" + i;
				if(i == 1)
					outer.Style.Add("Display","block");
				else
					outer.Style.Add("Display","none");

				// The last page's range can run past the row count; with 25 rows, page 3 spans 20
				// to 29 and rows 25 to 29 are skipped here.
				for(int j = pageLBound ; j <= pageHBound ; j++)
					if(j < ds.Tables[0].Rows.Count)
						inner.Controls.Add(FillPages(j));
				
				row1.Cells.Add(inner);
				outer.Rows.Add(row1);
				tdPages.Controls.Add(outer);
				// Moves both bounds forward one page, so page 2 becomes rows 10 to 19.
				pageLBound = pageHBound + 1;
				pageHBound = pageHBound + pageSize;
			}
		}

		/// <summary>
		/// Builds a small bordered table for one row: a silver header with the product ID, then the
		/// name and stock side by side.
		/// </summary>
		private HtmlTable FillPages(int Record)
		{
			HtmlTable tbl1 = new HtmlTable();
			HtmlTableRow row1 = new HtmlTableRow();
			HtmlTableRow row2 = new HtmlTableRow();
			
			HtmlTableCell cell1 = new HtmlTableCell();
			HtmlTableCell cell2 = new HtmlTableCell();
			HtmlTableCell cell3 = new HtmlTableCell();
			tbl1.Border = 1;
			tbl1.CellSpacing = 0;
			tbl1.CellPadding =3;
			tbl1.Width = "520px";
			cell1.ColSpan = 2;
			cell1.BgColor = "silver";
			cell1.Style.Add("COLOR", "WHITE");
			cell2.Width = "80%";
			cell3.Width = "20%";

			cell1.InnerHtml = "Product ID: "+ds.Tables[0].Rows[Record][0].ToString();
			cell2.InnerHtml = ds.Tables[0].Rows[Record][1].ToString();
			cell3.InnerHtml = ds.Tables[0].Rows[Record][2].ToString();

			row1.Cells.Add(cell1);
			row2.Cells.Add(cell2);
			row2.Cells.Add(cell3);
			tbl1.Rows.Add(row1);
			tbl1.Rows.Add(row2);
			return tbl1;
		}

		private void BuildJSFunctions(int Pages)
		{
			
			// One past the page count, used as an exclusive loop limit so loops that use it reach
			// the last page.
			int maxPage = Pages+1;
			StringBuilder finalFunction = new StringBuilder("\n<script language=JavaScript>\n");
			finalFunction.Append("function __onPrevPage ()\n");
			finalFunction.Append("{\n");
			// Starting at 2 means nothing happens when page 1 is showing.
			finalFunction.Append("for (var i=2; i<"+maxPage+"; i++) {\n");
			finalFunction.Append("if (document.getElementById ('Page' + i).style.display == 'block') {\n");
			finalFunction.Append("  document.all('Page' + i).style.display = 'none';\n");
			finalFunction.Append("    document.all('Page' + (i - 1)).style.display = 'block';\n");
			finalFunction.Append("    break;\n");
			finalFunction.Append("}\n");
			finalFunction.Append("}\n");
			finalFunction.Append("}\n");
			finalFunction.Append("\n");
			finalFunction.Append("function __onNextPage ()\n");
			finalFunction.Append("{\n");
			// The limit is the page count itself, so nothing happens when the last page is
			// showing.
			finalFunction.Append("for (var i=1; i<"+Pages+"; i++) {\n");
			finalFunction.Append(" if (document.getElementById ('Page' + i).style.display == 'block') {\n");
			finalFunction.Append("document.all('Page' + i).style.display = 'none';\n");
			finalFunction.Append(" document.all('Page' + (i + 1)).style.display = 'block';\n");
			finalFunction.Append(" break;\n");
			finalFunction.Append(" }\n");
			finalFunction.Append(" }\n");
			finalFunction.Append(" }\n");
			
			finalFunction.Append("function __onFirstPage ()\n");
			finalFunction.Append("{\n");
			finalFunction.Append("for (var i=2; i<"+maxPage+"; i++) {\n");
			finalFunction.Append(" if (document.getElementById ('Page' + i).style.display == 'block') {\n");
			finalFunction.Append("document.all('Page' + i).style.display = 'none';\n");
			finalFunction.Append(" document.all('Page' + (1)).style.display = 'block';\n");
			finalFunction.Append(" break;\n");
			finalFunction.Append(" }\n");
			finalFunction.Append(" }\n");
			finalFunction.Append(" }\n");
			
			finalFunction.Append("function __onLastPage ()\n");
			finalFunction.Append("{\n");
			finalFunction.Append("for (var i=1; i<"+maxPage+"; i++) {\n");
			finalFunction.Append(" if (document.getElementById ('Page' + i).style.display == 'block') {\n");
			finalFunction.Append("document.all('Page' + i).style.display = 'none';\n");
			finalFunction.Append(" document.all('Page"+Pages+"').style.display = 'block';\n");
			finalFunction.Append(" break;\n");
			finalFunction.Append(" }\n");
			finalFunction.Append(" }\n");
			finalFunction.Append(" }\n");
			finalFunction.Append("</script>");
			// Written straight to the response during load or event handling, so it comes ahead of
			// the page's rendered markup.
			Response.Write(finalFunction.ToString());
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.txtPageSize.TextChanged += new System.EventHandler(this.txtPageSize_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Fires on a postback where the page size changed, after Page_Load has refilled the data
		/// set but skipped building.
		/// </summary>
		private void txtPageSize_TextChanged(object sender, System.EventArgs e)
		{
			BuildTables();
		}
	}
}
