<%@ Application Inherits="ClientPaging.Global" %>
