<%@ Page Language="C#" Inherits="vAjax.Page" EnableEventValidation="false" %>
