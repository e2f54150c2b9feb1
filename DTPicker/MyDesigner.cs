/*
 * Builds the design-time preview for DateTimePicker. It reads the control's SelectedDate and
 * FormatType and parses the date the same way the control's Render does. It then returns static
 * HTML for a text box and button, sized to the control's Width attribute.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace DTPicker
{
	public class MyDesigner : ControlDesigner
	{
		private string width;
		
		public MyDesigner()
		{
		}
		public override string GetDesignTimeHtml()
		{
						
			string htmlstring;
			
			//textbox or any other control
			DateTimePicker current = (DateTimePicker)this.Component;
			string selectedDate = current.SelectedDate;
			string formatType = current.FormatType;
			System.Web.UI.WebControls.Calendar calfirst = new Calendar();
			string[] splitter = selectedDate.Split("/".ToCharArray());
			int yearSelected=1,monthSelected=1,daySelected=1;
			if(splitter.Length == 3)
			{

				if(!Int32.TryParse(splitter[2], out yearSelected) || !Int32.TryParse(splitter[1], out monthSelected) || !Int32.TryParse(splitter[0], out daySelected))
					yearSelected = monthSelected = daySelected = 1;

			}
			// Unlike Render, an unset or unparsable date is not replaced with today. Instead the
			// preview box shows an error message.
			if(yearSelected > 1 || monthSelected >1 || daySelected >1)
			{ 
				calfirst.SelectedDate = new DateTime(yearSelected,daySelected,monthSelected);				
				if(formatType == "SHORT") 
					selectedDate = calfirst.SelectedDate.ToShortDateString();
				else
				{
					selectedDate = calfirst.SelectedDate.ToLongDateString();
				}
			}
			else
			{				
				selectedDate = "The date given is in wrong format";
			}
			// Convert.ToString turns a missing Width attribute into an empty string, which leaves
			// the preview's width empty.
			width = Convert.ToString(this.Behavior.GetAttribute("Width",true));
			htmlstring = "<input  type=\"text\"  style=\"width:"+width+"\" value=\""+selectedDate+"\"><button style='font-family:webdings;font-size:XX-Small;'>6</button>";
			return htmlstring;
		}

		/// <summary>
		/// Allows the control to be resized on the design surface.
		/// </summary>
		public override bool AllowResize
		{
			get
			{
				return true;
			}
		}
		

	}
}
