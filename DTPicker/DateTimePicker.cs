/*
 * Renders an ASP.NET date picker made of a text box that shows the chosen date, a button, and a
 * Calendar that client script shows and hides. The date is kept in view state as an invariant
 * M/d/yyyy string. The Calendar's event handlers update it during postback, and Render parses it
 * back, fills the text box and writes out the markup. A private flag, set by those handlers before
 * Render runs, decides whether the calendar starts open. Render copies that flag into a hidden
 * input so an onload script can reopen the calendar after the page comes back. Every script name
 * and element id is prefixed with UniqueID, which keeps the names of several pickers on one page
 * apart.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Web;

namespace DTPicker
{
	[DefaultProperty("Text"), 
    ToolboxData("<{0}:DateTimePicker runat=server></{0}:DateTimePicker>")]
    [System.ComponentModel.DesignerAttribute("DTPicker.MyDesigner")]
	public class DateTimePicker : WebControl, INamingContainer
	{
		/// <summary>
		/// This flag is not kept in view state, so it is false on every request unless
		/// month_changed runs during that postback. As a result the calendar is rendered open only
		/// after a month navigation.
		/// </summary>
		private bool visibility;
		TextBox dArea = new TextBox();
		Calendar cal = new Calendar();
		public DateTimePicker()
		{
			
			visibility = false;
			// The "1/1/1" placeholder parses to year, month and day all equal to 1. Render treats
			// that as no date and replaces it with the calendar's today.
			this.SelectedDate = "1/1/1";
			this.FormatType = "SHORT";
		}
		public string SelectedDate
		{
			get{   return (string)this.ViewState["selecteddate"];  }
			set{   this.ViewState["selecteddate"] = value;         }
		}
		public string FormatType
		{
			get{   return (string)this.ViewState["format"];  }
			// The value is stored upper-cased so Render's test against "SHORT" ignores the case
			// the page used. Any other value gives the long date format.
			set{   this.ViewState["format"] = value.ToUpper();  }
		}	
		
		protected void month_changed(Object sender, MonthChangedEventArgs e)
		{
		  visibility = true;
		}  
				
		protected void date_changed(Object sender, EventArgs e)
		{
		  visibility = false;
		  // Invariant culture keeps the stored string in M/d/yyyy order whatever the server
		  // culture is, and Render's split depends on that order.
		  SelectedDate = cal.SelectedDate.ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture);
		}
		protected override void CreateChildControls()
		{
		     // The handlers are attached here so the Calendar raises them while the postback is
		     // processed, which happens before Render reads the flag and the date.
		     cal.VisibleMonthChanged+=new MonthChangedEventHandler(month_changed);
		     cal.SelectionChanged+=new EventHandler(date_changed);
			this.Controls.Add(dArea);
		     this.Controls.Add(cal);
		    
		     base.CreateChildControls();
		}
		
		protected override void Render(HtmlTextWriter output)
		{			
			if(this.Visible)
			{
				
			dArea.Width = this.Width;
			dArea.Height = new Unit("20px"); 
			
			cal.BackColor = Color.White;
			cal.BorderColor = Color.Red;
			cal.BorderStyle = BorderStyle.Solid;
			cal.BorderWidth = new Unit("4px");
			cal.DayHeaderStyle.BackColor = Color.White;
			cal.DayHeaderStyle.BorderColor = Color.Blue;
			cal.DayHeaderStyle.ForeColor = Color.BlueViolet;
			cal.DayNameFormat = DayNameFormat.Short;
			cal.Font.Size = FontUnit.Smaller ;
			cal.ForeColor = Color.Black;
			cal.Height = new Unit("169px");
			cal.NextPrevFormat = NextPrevFormat.CustomText;
			cal.NextMonthText = "&gt;";
			cal.PrevMonthText = "&lt;";
			cal.NextPrevStyle.BackColor = Color.Silver;
			cal.NextPrevStyle.ForeColor = Color.Black ;
			cal.NextPrevStyle.HorizontalAlign = HorizontalAlign.Center;
			cal.NextPrevStyle.VerticalAlign = VerticalAlign.Middle;
			cal.OtherMonthDayStyle.ForeColor = Color.Silver  ;
			cal.SelectedDayStyle.BackColor = Color.Black ;
			cal.SelectedDayStyle.BorderColor = Color.Red ;
			cal.SelectedDayStyle.BorderStyle = BorderStyle.Solid  ;
			cal.SelectedDayStyle.BorderWidth = new Unit("4px");
			cal.SelectedDayStyle.ForeColor = Color.White  ;
			cal.Width = new Unit("189px");
			cal.TitleStyle.BackColor = Color.Navy;
			cal.TitleStyle.ForeColor = Color.White;
			cal.TitleStyle.Font.Size = FontUnit.XSmall;
			cal.TitleStyle.Font.Bold = true;
			cal.TodayDayStyle.BackColor = Color.White  ;
			cal.TodayDayStyle.BorderColor = Color.Red  ;
			cal.TodayDayStyle.BorderStyle = BorderStyle.Solid  ;
			cal.TodayDayStyle.BorderWidth = new Unit("4px");
			cal.TodayDayStyle.ForeColor = Color.Black;
			
			// A string that is not three numeric parts separated by slashes falls back to 1/1/1.
			string[] splitter = SelectedDate.Split("/".ToCharArray());
			int yearSelected=1,monthSelected=1,daySelected=1;
			if(splitter.Length == 3)
			{

			if(!Int32.TryParse(splitter[2], out yearSelected) || !Int32.TryParse(splitter[1], out monthSelected) || !Int32.TryParse(splitter[0], out daySelected))
				yearSelected = monthSelected = daySelected = 1;

			}
			// A real date is assumed when any part is above 1. Despite the variable names, the
			// first field lands in daySelected and is passed as the month argument, so "3/15/2024"
			// gives new DateTime(2024, 3, 15).
			if(yearSelected > 1 || monthSelected >1 || daySelected >1)
			{ 
			// TodaysDate, which the Calendar highlights as today, is moved to the selection only
			// while the calendar is closed.
			if(!visibility) 
			{
			 cal.TodaysDate = new DateTime(yearSelected,daySelected,monthSelected);
			}
			cal.SelectedDate = new DateTime(yearSelected,daySelected,monthSelected);
				if(FormatType == "SHORT") 
				dArea.Text = cal.SelectedDate.ToShortDateString();
				else
				{
				dArea.Text = cal.SelectedDate.ToLongDateString();
				}
			}
			else
			{
			  // When there is no date yet, today is selected and written back to view state, so
			  // later requests see a real date rather than the placeholder.
			  cal.SelectedDate = cal.TodaysDate;
			  this.SelectedDate = cal.SelectedDate.ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture);
				if(FormatType == "SHORT") 
				dArea.Text = cal.TodaysDate.ToShortDateString();
				else
				{
				dArea.Text = cal.TodaysDate.ToLongDateString();
				}
			}
			
			// All ids and script function names below are derived from UniqueID, so each picker on
			// a page gets its own set.
			String ID = this.UniqueID;
			String headID = "main" + ID;
			String buttonID = ID + "btn";
			String tdID = ID + "td";
			String textID = ID + "_a1";
			
			String setFocusOnLoad = ID + "setfocusonload()";
			String setFocusOnClick = ID + "setfocusonclick()";
			String hideCal = ID + "hideCal()";
			String showCal = ID + "showCal()";
			String doNothing = ID + "donothing()";
			String getOver = ID + "getover()";
			String getout = ID + "getout()";						

			// The hidden iframe's onload runs the focus-restoring script once the page has loaded.
			output.WriteLine("<IFRAME  height='0px' width='0px' onload='"+setFocusOnLoad+"'STYLE='visibility:hidden'>");
			output.WriteLine("</IFRAME>");
			
			string display;
			// The hidden input carries the open flag to the client. A value of 1 means the
			// calendar table is written visible and the onload script focuses its cell.
			if (!this.visibility)
			{				
				output.WriteLine("<INPUT ID=\""+textID+"\" type='text'  VALUE=\"0\" STYLE=\"visibility:hidden\">");
				display = "none";				
			}			
			else
			{				
				output.WriteLine("<INPUT ID=\""+textID+"\" VALUE=\"1\" STYLE=\"visibility:hidden\">");
				display = "";
			}	


			//javascript		

			
			output.WriteLine("<script>");
			output.WriteLine("over=0;");

			//for load
			output.WriteLine("function "+setFocusOnLoad);
			output.WriteLine("{");
			output.WriteLine("if(document.all('"+textID+"').value==1)");
			output.WriteLine("{");
			output.WriteLine("document.all('"+tdID+"').focus()");
			output.WriteLine("document.all('"+headID+"').style.zIndex=120;");
			output.WriteLine("}");
			output.WriteLine("}");

			//for click
			output.WriteLine("function "+setFocusOnClick);
			output.WriteLine("{");
			output.WriteLine("if("+ID+".style.display=='none')");
			output.WriteLine("{");
			output.WriteLine("document.all('"+tdID+"').focus()");

			output.WriteLine("document.all('"+headID+"').style.zIndex=120;");
			output.WriteLine("document.all('"+textID+"').value=1;");
			output.WriteLine("}");
			output.WriteLine("}");

			// On blur the calendar hides. If the pointer is over the button at that moment, the
			// button's click is swapped for donothing, which only restores the opener, so that
			// click closes the calendar instead of reopening it.
			output.WriteLine("function "+hideCal);
			output.WriteLine("{");
			output.WriteLine("document.all('"+tdID+"').childNodes(0).style.display='none';");
			output.WriteLine("if (over==1)");
			output.WriteLine("document.all('"+buttonID+"').onclick="+ID+"donothing;");
			output.WriteLine("}");
			
			output.WriteLine("function "+showCal);
			output.WriteLine("{");
			output.WriteLine("document.all('"+tdID+"').childNodes(0).style.display='';");			
			output.WriteLine("}");	

			output.WriteLine("function "+doNothing);
			output.WriteLine("{");
			output.WriteLine("document.all('"+buttonID+"').onclick="+ID+"setfocusonclick;");			
			output.WriteLine("}");
			
			output.WriteLine("function "+getOver);
			output.WriteLine("{");
			output.WriteLine("over=1;");
			output.WriteLine("}");	

			output.WriteLine("function "+getout);
			output.WriteLine("{");			
			output.WriteLine("over=0;");
			output.WriteLine("}");

			output.WriteLine("</script>");

			// The control's own style attribute is copied onto the wrapper table.
			output.Write("<table  cellspacing=\"0\" cellpadding=\"0\" style=\""+this.Attributes["style"]+"\">");
			output.Write("<tr>");
			output.Write("<td>");
			//textbox
			dArea.RenderControl(output);
			//button on it
			output.Write("<button  id='"+buttonID+"' style='POSITION:absolute;height:22px;font-family:webdings;font-size:XX-Small;' onclick=\""+setFocusOnClick+"\" onmouseover="+getOver+" onmouseout="+getout+">");			
			output.Write("6");
			output.WriteLine("</button>");
			output.Write("</td>");
			output.Write("</tr>");
			output.WriteLine("</table>");			

			// Each style segment containing "TOP" (case-sensitive) is moved down by the text box
			// height so the calendar span sits under the box; with the 20px height set above,
			// "TOP:100px" becomes "TOP:120px". A TOP value without "px" and a number makes Remove
			// or Convert throw.
			string style = this.Attributes["style"] + "";
			splitter = style.Split(";".ToCharArray());
			for(int i=0; i < splitter.GetLength(0);i++)
			{
				if(splitter[i].IndexOf("TOP") != -1)
				{
					string[] dimensioneq = splitter[i].Split(":".ToCharArray());
					dimensioneq[1] = dimensioneq[1].Remove(dimensioneq[1].IndexOf("px"),2);
					int initial = Convert.ToInt32(dimensioneq[1]);
					int final = initial + Convert.ToInt32(this.dArea.Height.Value);
					splitter[i] = dimensioneq[0]+":"+final.ToString()+"px";
				}
			}
			//building new one
			style="";
			// Rejoining appends a semicolon after every segment, including an empty last one.
			for(int i=0; i < splitter.GetLength(0);i++)
			{
				style = style+splitter[i]+";";
			}
			
			output.Write("<SPAN ID=\""+headID+"\"style=\""+style+"\">");
			output.Write("<table>");
			output.Write("<tr>");
			// The cell's focus and blur events show and hide the calendar. The inner table, whose
			// id is the bare UniqueID, is the element setfocusonclick checks for display none.
			output.Write("<td  id=\""+tdID+"\" onblur=\""+hideCal+"\"onfocus=\""+showCal+"\">");
			output.Write("<table ID=\""+ID+"\" style=DISPLAY:"+display+" >");
			output.Write("<tr>");
			output.Write("<td>");
			cal.RenderControl(output);
			output.Write("</td>");
			output.Write("</tr>");
			output.Write("</table>");
			output.Write("</td>");
			output.Write("</tr>");
			output.Write("</table>");
			output.WriteLine("</SPAN>");
			}				
		}
	}
}
