/*
 * Loads the communication-route catalog for a combo by running sp_MELVIFEN_ViaComunicacion through
 * a DataAccess object on the database named in BasedeDatos.
 */
using System.Web;
using System.Data;


public class clsMELVIFEN_Cat_ViaComunicacion
{
    DataAccess loData = new DataAccess();
    DataSet ldsCatViaComunicaion = new DataSet();

    private int lI_ID_ViaComunicacion;
    private string lSt_Via_Descripcion;
    private string lSt_DataBase;

    public clsMELVIFEN_Cat_ViaComunicacion() { }

    public DataSet CargaComboViaComunicacion()
    {
        // BasedeDatos must be set before this call; the same DataSet instance is filled by
        // reference on each call and then returned.
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ViaComunicacion ";
        loData.GetData(ref ldsCatViaComunicaion);

        return ldsCatViaComunicaion;
    }

    public int ID_ViaComunicacion
    {
        set { lI_ID_ViaComunicacion = value; }
        get { return lI_ID_ViaComunicacion;  }
    }

    public string Via_Descripcion
    {
        set { lSt_Via_Descripcion = value; }
        get { return lSt_Via_Descripcion;  }
    }

    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase;  }
    }

}
