<%@ Page Language="C#" Inherits="ClientPaging._default" AutoEventWireup="false" ContentType="text/html; charset=utf-8" %>
<html>
<head><title>Products</title></head>
<body>
<form id="Form1" runat="server">
Page size: <asp:TextBox id="txtPageSize" runat="server" AutoPostBack="true" Text="10" />
<asp:Label id="lblRecords" runat="server" /> <asp:Label id="lblPages" runat="server" />
<input type="button" value="First" onclick="__onFirstPage()" />
<input type="button" value="Prev" onclick="__onPrevPage()" />
<input type="button" value="Next" onclick="__onNextPage()" />
<input type="button" value="Last" onclick="__onLastPage()" />
<table><tr><td id="tdPages" runat="server"></td></tr></table>
</form>
</body>
</html>
