<%@ Page Language="C#" %>
<html>
<head><title>vAjax example</title><script src="vAjax.js"></script></head>
<body>
<form runat="server">
    <vAjax:LoadControlButton ID="LoadHello" runat="server" Text="Load Hello" WebUserControlName="Hello" PlaceHolderID="ph1" ExteraParams="who=Bob" />
    <vAjax:LoadControlButton ID="LoadGreet" runat="server" Text="Load Greet" ButtonType="LinkButton" WebUserControlName="Greet" PlaceHolderID="ph2" />
    <vAjax:LoadControlButton ID="LoadHidden" runat="server" Text="Hidden load" Visible="false" WebUserControlName="Hello" PlaceHolderID="ph1" />
    <div id="ph1"></div>
    <div id="ph2"></div>
    <vAjax:LoadControlScript ID="GreetScript" runat="server" WebUserControlName="Greet" PlaceHolderID="ph3" ExteraParams="who=Ann&x='1'" />
    <div id="ph3"></div>
</form>
</body>
</html>
