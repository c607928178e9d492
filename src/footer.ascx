<%@ Control Language="C#" AutoEventWireup="true" Inherits="sunlight.footer" %>
<div class="footer">&copy; Sunlight &nbsp;|&nbsp; <a href="privacypolicy.aspx">Privacy policy</a></div>
