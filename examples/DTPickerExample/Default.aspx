<%@ Page Language="C#" %>
<%@ Register TagPrefix="dt" Namespace="DTPicker" Assembly="DTPicker" %>
<html>
<head><title>DTPicker example</title>
<!-- the control's show/hide script is Internet Explorer's: other browsers keep the calendars hidden, so this page keeps them shown -->
<style>#sowing, #harvest { display: table !important; }</style>
</head>
<body>
<form id="form1" runat="server">
<div style="position:absolute;top:10px;left:10px">Sowing date (LONG format, a date given in M/d/yyyy):</div>
<dt:DateTimePicker id="sowing" runat="server" FormatType="LONG" SelectedDate="3/15/2025" Width="220px" style="POSITION:absolute;TOP:40px;LEFT:10px"></dt:DateTimePicker>
<div style="position:absolute;top:10px;left:400px">Harvest date (SHORT format, today until a day is picked):</div>
<dt:DateTimePicker id="harvest" runat="server" Width="120px" style="POSITION:absolute;TOP:40px;LEFT:400px"></dt:DateTimePicker>
<div style="position:absolute;top:290px;left:10px">SelectedDate: sowing <b><%= sowing.SelectedDate %></b>, harvest <b><%= harvest.SelectedDate %></b></div>
</form>
</body>
</html>
