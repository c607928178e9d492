<%@ Control Language="C#" AutoEventWireup="true" Inherits="sunlight.header" %>
<div class="header"><h1><a href="default.aspx">Sunlight</a></h1></div>
