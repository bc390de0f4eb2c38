// Sustituto del conector COM de Axapta (Dynamics AX Business Connector, AxaptaCOMConnector), que necesita
// el programa cliente de AX y su servidor, que no se tienen aquí. Solo lleva lo que llama el código de WMS.
// No hay servidor de AX: Logon y las llamadas lanzan una excepción que el código guarda en ErrorAx.
using System;

namespace AxaptaCOMConnector
{
    public interface IAxaptaObject
    {
        object Call(string MethodName, object Param1 = null, object Param2 = null, object Param3 = null,
                    object Param4 = null, object Param5 = null, object Param6 = null);
    }

    public interface IAxaptaRecord
    {
        object get_field(string FieldName);
    }

    public class Axapta2Class
    {
        public void Logon(string User, string Password, string Company, string Language, string ObjectServer, string Configuration)
        {
            throw SinServidor();
        }

        public void Logoff()
        {
        }

        public object CallStaticClassMethod(string ClassName, string MethodName, object Param1 = null, object Param2 = null,
                                            object Param3 = null, object Param4 = null, object Param5 = null, object Param6 = null)
        {
            throw SinServidor();
        }

        private static Exception SinServidor()
        {
            return new InvalidOperationException("No hay conexión con Axapta: el conector COM de Dynamics AX no está disponible.");
        }
    }
}
