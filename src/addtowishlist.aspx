<%@ Page Language="C#" AutoEventWireup="true" Inherits="sunlight.addtowishlist" %>
