<%@ Page Language="C#" %>
<%@ Register TagPrefix="dt" Namespace="DTPicker" Assembly="DTPicker" %>
<html>
<head><title>DTPicker example</title>
<!-- the control's show/hide script is Internet Explorer's: other browsers keep the calendars hidden, so this page keeps them shown -->
<style>#sowing, #harvest { display: table !important; }</style>
</head>
<body>
<form id="form1" runat="server">
<div>Sowing date (LONG format, a date given in M/d/yyyy):</div>
<dt:DateTimePicker id="sowing" runat="server" FormatType="LONG" SelectedDate="3/15/2025" Width="220px"></dt:DateTimePicker>
<div>Harvest date (SHORT format, today until a day is picked):</div>
<dt:DateTimePicker id="harvest" runat="server" Width="120px"></dt:DateTimePicker>
<div>SelectedDate: sowing <b><%= sowing.SelectedDate %></b>, harvest <b><%= harvest.SelectedDate %></b></div>
</form>
</body>
</html>
