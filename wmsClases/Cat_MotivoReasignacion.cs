/*
 * Wraps one catalog query: MuestraCatalogo points the shared DataAccess at BasedeDatos and runs a
 * stored procedure. Its two integer arguments are the ParaCombo argument and the ID_Tipo property,
 * and it returns the DataSet that call fills. Set BasedeDatos and ID_Tipo first, or their defaults
 * are sent.
 */
using System.Data;

/// <summary>
/// Descripción breve de cls_Cat_MotivoReasignacion
/// </summary>
public class cls_Cat_MotivoReasignacion
{
    private int m_ID_MotivoReasignacion = -1;
    private int m_ID_Tipo = -1;
    private string m_moRe_Descripcion = "";
    private string m_BasedeDatos = "FH_DISTRIBUCION";
    private DataAccess oData = new DataAccess();
    public cls_Cat_MotivoReasignacion()
    {
    }

    public DataSet MuestraCatalogo(int ParaCombo)
    {
        oData.DataBase = BasedeDatos;
        DataSet ds = new DataSet();
        // With ParaCombo 1 and ID_Tipo left at -1, the arguments read 1,-1.
        oData.Sentencia = "exec sp_MELVIFEN_MuestraCat_MotivoReasignacion " + ParaCombo.ToString() + "," + ID_Tipo.ToString();
        oData.GetData(ref ds);
        return ds;
    }
    
    public int ID_MotivoReasignacion
    {
        get { return m_ID_MotivoReasignacion; }
        set { m_ID_MotivoReasignacion = value; }
    }

    public string moRe_Descripcion
    {
        get { return m_moRe_Descripcion; }
        set { m_moRe_Descripcion = value; }
    }
    public string BasedeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }

    public int ID_Tipo
    {
        get { return m_ID_Tipo; }
        set { m_ID_Tipo = value; }
    }
}
