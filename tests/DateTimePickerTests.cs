using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Xunit;

public class DateTimePickerTests
{
    // Runs in the ASP.NET application domain that ApplicationHost makes for the page's folder.
    public class PageHost : MarshalByRefObject
    {
        /// <summary>
        /// Each call is one request for Default.aspx with the given query string, and the response
        /// is written to the writer.
        /// </summary>
        public string Get(string query)
        {
            StringWriter w = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest("Default.aspx", query, w));
            return w.ToString();
        }
    }

    // d1 is the control's ToolboxData markup (no style), d2 has a date in M/d/yyyy and a grid-layout style, d3 a date in LONG form,
    // d4 a date in the wrong format.
    const string Page = @"<%@ Page Language=""C#"" Culture=""en-GB"" %>
<%@ Register TagPrefix=""dt"" Namespace=""DTPicker"" Assembly=""DTPicker"" %>
<html><body><form id=""f"" runat=""server"">
<dt:DateTimePicker id=""d1"" runat=""server"" FormatType=""long""></dt:DateTimePicker>
<dt:DateTimePicker id=""d2"" runat=""server"" SelectedDate=""12/25/2024"" style=""POSITION:absolute;TOP:100px;LEFT:10px""/>
<dt:DateTimePicker id=""d3"" runat=""server"" FormatType=""LONG"" SelectedDate=""3/15/2025""/>
<dt:DateTimePicker id=""d4"" runat=""server"" SelectedDate=""3/x/2025""/>
[<%= d2.SelectedDate %>] {<%= d1.SelectedDate %>}
</form></body></html>";

    static string Field(string html, string name)
    {
        // Reads a hidden field such as __VIEWSTATE from the rendered page.
        return Regex.Match(html, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value;
    }

    static string PostBack(PageHost host, string html, string target, string argument)
    {
        // Sends the page's view state and event validation back with the event target and
        // argument. The argument is not encoded, which suits day numbers and V-prefixed values.
        return host.Get("__VIEWSTATE=" + HttpUtility.UrlEncode(Field(html, "__VIEWSTATE"))
            + "&__EVENTVALIDATION=" + HttpUtility.UrlEncode(Field(html, "__EVENTVALIDATION"))
            + "&__EVENTTARGET=" + HttpUtility.UrlEncode(target) + "&__EVENTARGUMENT=" + argument);
    }

    static string TextBox(string html, string id)
    {
        // The text box is the picker's first child, so its name is the picker's id followed by
        // $ctl00.
        return Regex.Match(html, "<input type=\"text\" value=\"([^\"]*)\" name=\"" + Regex.Escape(id + "$ctl00") + "\"").Groups[1].Value;
    }

    [Fact]
    public void PageShowsThePickersAndAPickedDayPostsBack()
    {
        string dir = Path.Combine(Path.GetTempPath(), "dtpicker-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "bin"));
        try
        {
            File.WriteAllText(Path.Combine(dir, "Default.aspx"), Page);
            // a postback here is a GET: its query string holds the three pickers' view state
            File.WriteAllText(Path.Combine(dir, "web.config"), "<configuration><system.web><httpRuntime maxQueryStringLength=\"8192\"/></system.web></configuration>");
            // The new application domain loads the control and PageHost from bin, so both
            // assemblies are copied there.
            foreach (string dll in new[] { typeof(DTPicker.DateTimePicker).Assembly.Location, typeof(PageHost).Assembly.Location })
                File.Copy(dll, Path.Combine(dir, "bin", Path.GetFileName(dll)));
            PageHost host = (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", dir);

            string html = host.Get("");
            // no date given (1/1/1): today, LONG; a date given: that date, SHORT or LONG in the page's culture
            Assert.Equal(DateTime.Today.ToString("D", new CultureInfo("en-GB")), TextBox(html, "d1"));
            Assert.Contains("{" + DateTime.Today.ToString("M/d/yyyy", CultureInfo.InvariantCulture) + "}", html);
            Assert.Equal("25/12/2024", TextBox(html, "d2"));
            // d3's "3/15/2025" is read as 15 March.
            Assert.Equal(new DateTime(2025, 3, 15).ToString("D", new CultureInfo("en-GB")), TextBox(html, "d3"));
            // d4's "3/x/2025" doesn't parse, so today is shown in the default SHORT form.
            Assert.Equal(DateTime.Today.ToString("d", new CultureInfo("en-GB")), TextBox(html, "d4"));
            Assert.Contains("<button  id='d1btn'", html);
            Assert.Contains("<button  id='d2btn'", html);
            // a click that closed the calendar gives the button back its handler that opens it
            Assert.Contains("document.all('d1btn').onclick=d1setfocusonclick;", html);
            // calendars are there, hidden until the button is clicked; d2's is moved below its text box
            Assert.Contains("id=\"d1_ctl01\"", html);
            Assert.Contains("<table ID=\"d2\" style=DISPLAY:none >", html);
            Assert.Contains("<SPAN ID=\"maind2\"style=\"POSITION:absolute;TOP:120px;LEFT:10px;\">", html);

            // picking 31 December 2024 (day 9131 counted from 1 January 2000) on d2's calendar
            string picked = PostBack(host, html, "d2$ctl01", "9131");
            Assert.Equal("31/12/2024", TextBox(picked, "d2"));
            Assert.Contains("[12/31/2024]", picked);
            Assert.Contains("<table ID=\"d2\" style=DISPLAY:none >", picked);

            // moving to the previous month keeps the date and leaves the calendar open
            string month = Regex.Match(picked, @"__doPostBack\('d2\$ctl01','(V\d+)'\)").Groups[1].Value;
            // The first V argument found is the previous-month link, which is why November
            // appears.
            string moved = PostBack(host, picked, "d2$ctl01", month);
            Assert.Equal("31/12/2024", TextBox(moved, "d2"));
            // month_changed left visibility true, so the calendar's table is shown.
            Assert.Contains("<table ID=\"d2\" style=DISPLAY: >", moved);
            Assert.Contains("November", moved);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
