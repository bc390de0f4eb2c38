<%@ Page Language="C#" %>
<%@ Register TagPrefix="dgc" Namespace="DataGridControls" Assembly="WMS_m" %>
<%-- Ejemplo de DataGridControls.CheckBoxColumn: una columna de casillas para elegir renglones de un DataGrid. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            System.Data.DataTable productos = new System.Data.DataTable();
            productos.Columns.Add("Clave");
            productos.Columns.Add("Descripcion");
            productos.Rows.Add("P-100", "Caja chica");
            productos.Rows.Add("P-200", "Caja mediana");
            productos.Rows.Add("P-300", "Caja grande");
            productos.Rows.Add("P-400", "Tarima");
            grdProductos.DataSource = productos;
            grdProductos.DataBind();
        }
    }

    protected void btnVer_Click(object sender, EventArgs e)
    {
        DataGridControls.CheckBoxColumn columna = (DataGridControls.CheckBoxColumn)grdProductos.Columns[0];
        lblIndices.Text = string.Join(",", columna.SelectedIndexes);
        lblClaves.Text = string.Join(",", columna.SelectedDataKeys);
    }

    protected void btnTodos_Click(object sender, EventArgs e)
    {
        ((DataGridControls.CheckBoxColumn)grdProductos.Columns[0]).SeleccionarTodos(true);
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>CheckBoxColumn</title></head>
<body>
    <form id="form1" runat="server">
        <asp:DataGrid ID="grdProductos" runat="server" DataKeyField="Clave" AutoGenerateColumns="false">
            <Columns>
                <dgc:CheckBoxColumn ObjetoChecar="chkElegido" />
                <asp:BoundColumn DataField="Clave" HeaderText="Clave" />
                <asp:BoundColumn DataField="Descripcion" HeaderText="Descripción" />
            </Columns>
        </asp:DataGrid>
        <asp:Button ID="btnVer" runat="server" Text="Ver elegidos" OnClick="btnVer_Click" />
        <asp:Button ID="btnTodos" runat="server" Text="Elegir todos" OnClick="btnTodos_Click" />
        <p>Índices: <asp:Label ID="lblIndices" runat="server" /></p>
        <p>Claves: <asp:Label ID="lblClaves" runat="server" /></p>
    </form>
</body>
</html>
