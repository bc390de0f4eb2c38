<%@ Page Language="C#" AutoEventWireup="true" Inherits="WMS_m.MELVIFEN_InicioSesionEs" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>WMS Móvil - Inicio de sesión</title>
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <h1>WMS Móvil</h1>
        <p>Usuario<br /><input type="text" id="txtAlias" runat="server" /></p>
        <p>Contraseña<br /><input type="password" id="txtPassword" runat="server" /></p>
        <div id="divRol" runat="server" class="divRol" style="display: none">
            Rol<br />
            <asp:DropDownList ID="ddl_ID_Roll" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_Roll_SelectedIndexChanged" />
        </div>
        <p><asp:ImageButton ID="imgEntrar" runat="server" AlternateText="Entrar" OnClick="imgEntrar_Click" /></p>
        <h2>¿Olvidó su contraseña?</h2>
        <p>Correo electrónico<br /><input type="text" id="txtPws" runat="server" /></p>
        <p><asp:ImageButton ID="imgRecupera" runat="server" AlternateText="Recuperar" OnClick="imgRecupera_Click" /></p>
    </form>
</body>
</html>
