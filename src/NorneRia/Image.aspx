<%@ Page Language="C#" AutoEventWireup="true" Inherits="NorneRia.Image" %>
