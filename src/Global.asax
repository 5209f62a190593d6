<%@ Application Inherits="ZendeBex.MvcApplication" Language="C#" %>
